/*
 * Starts the plugin manager when this object starts, unless it is already ready.
 */
using UnityEngine;

public class MenuAdvertisement : MonoBehaviour {
	
	// Use this for initialization  
	void  Start (){
		if(!PluginManager.IsPluginManagerReady){
			PluginManager.StartPluginManager();
		}
	}
	
	void showBanner(){
		PluginManager.ShowBanner();
	}
}
