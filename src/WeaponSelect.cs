/*
 * Drives the weapon screen for one gun at a time. SetGun records the gun and splits its code name
 * across two labels. It then shows a price and purchase button, a customize button for the
 * equipped gun, or an equip button for an owned one, and refreshes the stats through UpdateStatus.
 * WeaponSelection handles clicks: buying deducts cash, marks the gun owned and equipped, redraws
 * through SetGun and saves with OnSave as the callback, while customize and back change screens.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Shop/Weapon Select")]
public class WeaponSelect : MonoBehaviour {
	public GUITexture 	customizeBtn;
	public GUITexture 	equipBtn;
	public GUITexture 	purchaseBtn;
	public GUITexture 	backBtn;
	public GameObject	priceTag;
	public GUIText		priceLabel;
	
	public GUIText		gunName;
	public GUIText		gunName2;
	public GUIText		stats;
	public Customization customization;
	
	public GameObject	mainButtons;
	
	public GameObject[]	dmgBar;
	public GameObject[] accBar;
	public GameObject[]	magBar;
	public GameObject[] staBar;
	
	//PRIVATE VARIABLES
	private Gun currentGun;
	private ShopManager shopManager;
	/// <summary>
	/// Loop counter kept as a field and reused by UpdateStatus.
	/// </summary>
	private int i;
	private bool busy;
	
	public virtual void Start () {
		busy = false;
		shopManager = Camera.main.transform.GetComponent<ShopManager>();
	}
	public virtual void SetGun (Gun gun) {
		shopManager = Camera.main.transform.GetComponent<ShopManager>();
		currentGun = gun;
		// A name like ab_cd is split across the two labels as ab and cd, and without an underscore
		// the first label is a blank space. Only the first two parts are shown.
		if(gun.codeName.IndexOf("_"[0]) < 0)
		{
			gunName.text = " ";
			gunName2.text = gun.codeName;
		}
		else
		{
			gunName.text = gun.codeName.Split("_"[0])[0];
			gunName2.text = gun.codeName.Split("_"[0])[1];
		}
		purchaseBtn.gameObject.SetActive(false);
		equipBtn.gameObject.SetActive(false);
		customizeBtn.gameObject.SetActive(false);
		if (gun.price > 0) {
			purchaseBtn.gameObject.SetActive(true);
			priceTag.SetActive(true);
			priceLabel.text = gun.price.ToString();
		}
		else {
			priceTag.SetActive(false);
			
			// Instantiated copies carry a (Clone) suffix, so it is stripped before comparing with
			// the saved primary name.
			if (PlayerData.primary == gun.gameObject.name.Replace ("(Clone)", string.Empty) )
				customizeBtn.gameObject.SetActive(true);
			else
				equipBtn.gameObject.SetActive(true);
		}
		UpdateStatus();
	}
	
	public virtual void UpdateStatus ()
	{
		// Each stat is scaled by its upgrade level and rounded up, e.g. damage 7 at level 2 gives
		// 7 × 1.2 = 8.4, shown as 9.
		stats.text = Mathf.CeilToInt(
				currentGun.damage * (1 + (currentGun.damageLevel * 0.1f))
				).ToString();
		stats.text +=  "\n"+Mathf.CeilToInt(currentGun.magCap * (1 + (currentGun.magLevel * 0.4f))).ToString() ;
		stats.text +=  "\n"+Mathf.CeilToInt(currentGun.stability * (1 + (currentGun.stabilityLevel * 0.2f))).ToString() ;
		// Zoom gains 0.5 per level below level 2 and 1 per level from 2 on, so a base of 2 reads
		// 2.5X at level 1 but 4X at level 2.
		stats.text +=  "\n"+(currentGun.zoom + (currentGun.zoomLevel * ((currentGun.zoomLevel >= 2) ? 1 : 0.5f))).ToString() + "X";
		stats.text +=  "\n"+currentGun.fireRate +" RPS";
		
		// dmgBar needs at least ten entries and the other bar arrays at least five; a level of 5
		// lights bars 0 through 4.
		for ( i = 0; i < 10; i++) {
			dmgBar[i].SetActive ( i < currentGun.damageLevel );
			if ( i < 5 ) magBar[i].SetActive ( i < currentGun.magLevel );
		
			if ( i < 5 ) accBar[i].SetActive ( i < currentGun.zoomLevel );
			
			if ( i < 5 ) staBar[i].SetActive ( i < currentGun.stabilityLevel );
		}
	}
	
	
	public virtual void OnSave ( string str ) {
		// Stays raised until the save reports back; on a 404 result it stays raised until the
		// notification's callback clears it.
		busy = true;
		
		StartCoroutine( Connection.SaveProgress ( str, delegate (string res) {
			if ( res == "404")
				Camera.main.GetComponent<ShopManager>().ShowNotification("Connection Failure", "No Internet Connection", new CompilerGenerated.VoidCallable( delegate  { busy = false; } ) );
			else { 
				Camera.main.GetComponent<ShopManager>().HideNotification();
				busy = false;
			}
		}
		));
	}
	
	public virtual void WeaponSelection (object dT) {
		//	PURCHASE OR CANCEL
		if ( Input.GetMouseButtonUp (0) || Input.GetKeyDown ( KeyCode.Escape ) ) {
			
			//	PURCHASE
			if ( purchaseBtn.gameObject.activeSelf )
			if ( purchaseBtn.HitTest ( Input.mousePosition ) ) {
				if (PlayerData.cash >= currentGun.price) {
					PlayerData.cash -= currentGun.price;
					// Setting the price to 0 and the primary before SetGun makes the screen redraw
					// as an owned, equipped gun with customize showing.
					currentGun.price = 0;
					
					PlayerData.primary = currentGun.gameObject.name.Replace("(Clone)", string.Empty);
					PlayerData.ownedPrimary.Add ( currentGun.gameObject.name.Replace("(Clone)", string.Empty) );
					
					shopManager.currentGun = shopManager.itemManager.EquipWeapon();
					SetGun (currentGun);
					(currentGun.audio).clip = currentGun.reloadSound;
					(currentGun.audio).time = 1;
					(currentGun.audio).Play();
					
					
					// Progress is saved after the purchase, and OnSave handles the server result.
					PlayerData.Save (new CompilerGenerated.StringCallable(OnSave));
				}
				else {
					shopManager.ShowNotification (
						"NOT ENOUGH CASH",
						"YOU NEED ATLEAST " + currentGun.price.ToString() + "\nTO BUY THIS GUN",
						null
					);
				}
			}
			
			//	CUSTOMIZE
			if ( customizeBtn.gameObject.activeSelf )
			if ( customizeBtn.HitTest ( Input.mousePosition ) ) {
				shopManager.currentGun = shopManager.itemManager.EquipWeapon();
				(currentGun.audio).clip = currentGun.reloadSound;
				(currentGun.audio).time = 1;
				(currentGun.audio).Play();
				StartCoroutine(shopManager.ChangeStatus (ShopStatus.customize) );
			}
			
			//	EQUIP
			if ( equipBtn.gameObject.activeSelf )
			if ( equipBtn.HitTest ( Input.mousePosition ) ) {
				shopManager.currentGun = shopManager.itemManager.EquipWeapon();
				PlayerData.primary = currentGun.gameObject.name.Replace("(Clone)", string.Empty);
				(currentGun.audio).clip = currentGun.reloadSound;
				(currentGun.audio).time = 1;
				(currentGun.audio).Play();
				SetGun (currentGun);
			}
		
			//	BACK
			if ( backBtn.gameObject.activeSelf )
			if ( backBtn.HitTest ( Input.mousePosition ) || Input.GetKeyDown (KeyCode.Escape) ) {
				StartCoroutine( shopManager.ChangeStatus (ShopStatus.shopMenu) );
			}
		}
	}
	
	public virtual void Main () {
	}
}
