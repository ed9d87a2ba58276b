/*
 * Narrower contract requiring only public Start and Update methods.
 */
using UnityEngine;

public interface IObderexMono {
	void Start();
	void Update();
}
