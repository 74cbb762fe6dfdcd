/*
 * Runs the shop's front page: MainShop refreshes the item counts and routes clicks to ShopManager
 * screens, while Play saves player data, uploads the progress string and, on success, loads the
 * game. The busy flag stops MainShop from handling input while the upload is pending or its
 * failure notice is open.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;


[System.Serializable]
[AddComponentMenu("Shop/Shop Menu")]
public class ShopMenu : MonoBehaviour {

	public GameObject loadingScreen;
	public GUITexture weaponBtn;
	public GUITexture suppliesBtn;
	public GUITexture playBtn;
	public GUITexture backBtn;
	public GUIText[] itemSlot;

	/// <summary>
	/// True from the start of the upload until GoToGame succeeds or the failure notification's
	/// callback clears it.
	/// </summary>
	bool busy ;
	ShopManager shopManager;
	
	public virtual void Start(){ 
		busy = false;
		shopManager =(ShopManager) Camera.main.transform.GetComponent(typeof(ShopManager));
	}
	
	public virtual void SaveProgress(string str){
		busy = true;
		StartCoroutine(Connection.SaveProgress(str,GoToGame));
	}
	
	public virtual void GoToGame(object str){
		// The string "404" signals a connection failure; the notification's callback clears busy
		// so the shop accepts input again.
		if("404".Equals(str)) {
			((ShopManager) Camera.main.GetComponent(typeof(ShopManager))).ShowNotification("Connection Failure","No Internet Connection",new CallableAction(args => { busy = false; return null; }));
			return;	
		}
		
		busy = false;
		loadingScreen.SetActive(true);
		transform.root.gameObject.SetActive(false);
		((ShopManager) Camera.main.GetComponent(typeof(ShopManager))).itemManager.HideGuns();
		// The game is reached through the LoadingScreen scene with nextScene set to Game.
		PlayerData.nextScene = "Game";
		Application.LoadLevel ("LoadingScreen");
	}

	
	public virtual void MainShop(object dT){
		if(busy)
			return;
		itemSlot[0].text = "X" + PlayerData.magnum;
		itemSlot[1].text = "X" + PlayerData.reflex;
		itemSlot[2].text = "X" + PlayerData.adrenaline;
		
		if(Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape)){
			// Buttons are checked in a fixed order and an inactive one ends the check, so a hidden
			// back button also blocks play, weapons and supplies.
			if(!backBtn.gameObject.activeSelf)
				return;
			if(backBtn.HitTest(Input.mousePosition) || Input.GetKeyDown(KeyCode.Escape)){
				StartCoroutine(shopManager.ChangeStatus(ShopStatus.mainMenu));
				return;
			}
			
			if(!playBtn.gameObject.activeSelf)
				return;
			if(playBtn.HitTest(Input.mousePosition)){
				// The callback expects args[0] to be a string, which SaveProgress uploads.
				PlayerData.Save (new CallableAction(args => { SaveProgress((string)args[0]); return null; }));
				return;
			}
			
			if(!weaponBtn.gameObject.activeSelf)
				return;
			if(weaponBtn.HitTest(Input.mousePosition)){
				StartCoroutine(shopManager.ChangeStatus(ShopStatus.weaponSelect));
				return;
			}
			
			if(suppliesBtn.gameObject.activeSelf)
			if(suppliesBtn.HitTest(Input.mousePosition)){
				StartCoroutine(shopManager.ChangeStatus(ShopStatus.supplies));
				return;
			}
		}
	}
}
