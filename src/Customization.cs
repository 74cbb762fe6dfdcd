using UnityEngine;

/// <summary>
/// Upgrade page of the equipped gun (shopManager.currentGun). Every upgrade costs the same price
/// and raises one level by one, up to the number of bars WeaponSelect shows.
/// </summary>
[System.Serializable]
[AddComponentMenu("Shop/Customization")]
public class Customization : MonoBehaviour {
	public GUITexture 	damageBtn;
	public GUITexture 	zoomBtn;
	public GUITexture 	magBtn;
	public GUITexture 	stabilityBtn;
	public GUITexture 	backBtn;
	/// <summary>Cash taken for each upgrade.</summary>
	public int			price = 1000;
	
	private ShopManager shopManager;
	
	public virtual void Start () {
		shopManager = Camera.main.transform.GetComponent<ShopManager>();
	}
	
	/// <summary>
	/// Damage goes up to level 10, the others up to 5; at the maximum a click does nothing.
	/// </summary>
	public virtual void Customize (float dT) {
		if ( Input.GetMouseButtonUp (0) || Input.GetKeyDown ( KeyCode.Escape ) ) {
			Gun gun = shopManager.currentGun;
			
			//	BACK
			if ( backBtn.HitTest ( Input.mousePosition ) || Input.GetKeyDown (KeyCode.Escape) ) {
				StartCoroutine( shopManager.ChangeStatus (ShopStatus.weaponSelect) );
			}
			//	DAMAGE
			else if ( damageBtn.HitTest ( Input.mousePosition ) ) {
				if ( gun.damageLevel < 10 )
					Upgrade( () => gun.damageLevel++ );
			}
			//	ZOOM
			else if ( zoomBtn.HitTest ( Input.mousePosition ) ) {
				if ( gun.zoomLevel < 5 )
					Upgrade( () => { gun.zoomLevel++; gun.SetScope(gun.zoomLevel); } );
			}
			//	MAGAZINE
			else if ( magBtn.HitTest ( Input.mousePosition ) ) {
				if ( gun.magLevel < 5 )
					Upgrade( () => gun.magLevel++ );
			}
			//	STABILITY
			else if ( stabilityBtn.HitTest ( Input.mousePosition ) ) {
				if ( gun.stabilityLevel < 5 )
					Upgrade( () => { gun.stabilityLevel++; gun.SetBipod(gun.stabilityLevel); } );
			}
		}
	}
	
	/// <summary>
	/// Takes the price and applies raiseLevel, then refreshes the weapon stats and saves as after buying
	/// cash, staying on this page; with too little cash it only shows a notification.
	/// </summary>
	private void Upgrade (System.Action raiseLevel) {
		if (PlayerData.cash >= price) {
			PlayerData.cash -= price;
			raiseLevel();
			shopManager.weaponSelect.UpdateStatus();
			PlayerData.Save(new CompilerGenerated.StringCallable(shopManager.OnSave));
		}
		else {
			shopManager.ShowNotification (
				"NOT ENOUGH CASH",
				"YOU NEED ATLEAST " + price.ToString() + "\nTO UPGRADE THIS GUN",
				null
			);
		}
	}
}
