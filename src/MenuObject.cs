using UnityEngine;

/// <summary>
/// Base class for the panels MenuHandler switches between.
/// </summary>
public abstract class MenuObject : MonoBehaviour {
	
	public abstract void Show() ;
	public abstract void Hide() ;
	
	
	// Use this for initialization
	void Start () {
	}
}
