/*
 * Lists six Unity MonoBehaviour message methods as an interface contract.
 */
using UnityEngine;

public interface IMonoBehaviours {
	void Start();
	void Awake();
	void Update();
	void FixedUpdate();
	void OnGUI();
	void Reset();
}
