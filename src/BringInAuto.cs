/*
 * Each time this object is enabled, it brings in its own UIPanel.
 */
using UnityEngine;

public class BringInAuto : MonoBehaviour {
	
	void OnEnable ()
	{
		this.GetComponent<UIPanel>().BringIn();
	}	
}
