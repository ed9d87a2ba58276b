using System.Collections;
using UnityEngine;

/// <summary>
/// Wraps an IEnumerator so Unity drives it through this MoveNext, which can end it as soon as stop
/// is set.
/// </summary>
public class UniqueCoroutine :  IEnumerator
{
	/*
		By REFRENCING a Coroutine, we can stop the routine when we desire.
		You can store the Coroutine in a variable.
		Ex.
			Coroutine var = UniqueCotoutine.coroutine;
			StopCoroutine(var);

		Coroutines have a "ticking" nature. Stopping it in the middle of a tick means
		the remaining lines of code won't run during that yield structure.

		stop - will immediately stop the routine on the next "tick"
		_moveNext - for internal use only, will determin when routine finsed
	*/
	public bool stop;
	public bool _moveNext;
	
	/*
		For internal use only.
		Stores the names of our routines for easy lookup in our dictionary
	*/
	private string _name;
	private IEnumerator enumerator;
	private MonoBehaviour behaviour;
	
	public readonly Coroutine coroutine;

	public UniqueCoroutine(MonoBehaviour behaviour, IEnumerator enumerator, string _refName)
	{
		this.behaviour = behaviour;
		this.enumerator = enumerator;
		stop = false;
		_name = _refName;
		// StartCoroutine runs the first step at once, inside this constructor and before the
		// caller stores this object.
		coroutine = this.behaviour.StartCoroutine(this);
	}

	/*
		These methods allow us to treat IEnumerators like any other -
		yield return until the if stop is true.
	*/
	public object Current
	{
		get { return enumerator.Current; }
	}

	public bool MoveNext()
	{
		// Short-circuit: once stop is set, the wrapped enumerator is never advanced again.
		_moveNext = !stop && enumerator.MoveNext();

		/*
			If moveNext is false (IEnumerator is done) or stop is true,
			stop the Coroutine and remove it from the dictionary
			(a stopped one is out of it already).
		*/
		if (!_moveNext || stop)
		{
			// Only a routine that finished on its own removes itself. A stopped one was already
			// removed and must not remove a newer routine with the same name.
			if (!stop) Game.Instance.StopUCoroutine(_name);
			return false;
		}
		else
		{
			return _moveNext;
		}
	}

	public void Reset()
	{
		enumerator.Reset();
	}
}
