/*
 * Runs the supplies shop screen as a small state machine held in a delegate. Supply forwards each
 * call to the current state. SupplySelect waits for a supply button, then fills the confirmation
 * panel with that item's icon, description and owned count and switches to SupplyConfirmation.
 * There, yes spends cash on the remembered item and returns to selection, while back asks the shop
 * manager to change screens. Start must run before Supply, since it sets the first state and finds
 * the shop manager on the main camera.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Shop/Supplies")]
public class Supplies : MonoBehaviour {
	public GUITexture 	magnumBtn;
	public GUITexture 	reflexBtn;
	public GUITexture 	adrenalineBtn;
	public GUITexture 	backBtn;
	public GameObject	confirmation;
	public GUITexture	confirmationIcon;
	public GUIText 		confirmationText;
	public GUITexture 	yes;
	public GUIText		amountText;
	private ShopManager shopManager;
	
	public Texture2D	magnumIcon;
	public Texture2D	reflexIcon;
	public Texture2D	adrenalineIcon;
	
	//	STATES
	private System.Action<float> status;
	/// <summary>
	/// Supply picked by the last button press; the yes branch reads it to decide which count grows.
	/// </summary>
	private itemSupply item;
	
	public virtual void Start () {
		shopManager = Camera.main.transform.GetComponent<ShopManager>();
		// The panel starts hidden and is shown only after a supply button is hit.
		confirmation.SetActive(false);
		
		status = SupplySelect;
		
	}
	
	/// <summary>
	/// Handles a click while the panel is open, and a supply button here still swaps the shown
	/// item. Each else binds to the previous hit test, so a later button is checked only when the
	/// earlier one is active and missed.
	/// </summary>
	public virtual void SupplyConfirmation (float dT) {
		//	PURCHASE OR CANCEL
		if ( Input.GetMouseButtonUp (0) ) {
			//	MAGNUM
			if (magnumBtn.gameObject.activeSelf)
			if ( magnumBtn.HitTest ( Input.mousePosition ) ) {
				item = itemSupply.magnum;
				confirmation.SetActive(true);
				confirmationIcon.texture = magnumIcon;
				confirmationText.text	= "Double Damage";
				amountText.text = PlayerData.magnum.ToString();
				
				status = SupplyConfirmation;
			}
			//	REFLEX
			else if (reflexBtn.gameObject.activeSelf)
			if ( reflexBtn.HitTest ( Input.mousePosition ) ) {
				item = itemSupply.reflex;
				confirmation.SetActive(true);
				confirmationIcon.texture = reflexIcon;
				confirmationText.text	= "Soothing your mind\nRemoving the tremors\nout of your hands";
				
				status = SupplyConfirmation;
				
				amountText.text = PlayerData.reflex.ToString();
			}
			//	ADRENALINE
			else if (adrenalineBtn.gameObject.activeSelf)
			if ( adrenalineBtn.HitTest ( Input.mousePosition ) ) {
				item = itemSupply.adrenaline;
				confirmation.SetActive(true);
				confirmationIcon.texture = adrenalineIcon;
				confirmationText.text = "Boosts reflex, everything\nseems to move slower";
				
				status = SupplyConfirmation;
				
				amountText.text = PlayerData.adrenaline.ToString();
			}
			//	YES
			else if ( yes.gameObject.activeSelf )
			if ( yes.HitTest (Input.mousePosition) ) {
				// Exactly 500 cash is enough. Each purchase is 500 for 5 units, e.g. 1200 cash
				// becomes 700 with 5 more of the chosen boost.
				if (PlayerData.cash >= 500) {
					PlayerData.cash -= 500;
					switch (item) {
					case itemSupply.adrenaline:	PlayerData.adrenaline += 5; break;
					case itemSupply.reflex:		PlayerData.reflex += 5; break;
					case itemSupply.magnum:		PlayerData.magnum += 5; break;
					}
				}
				
				// Selection resumes and the panel closes whether or not the purchase went through,
				// so a short balance closes it without a message.
				status = SupplySelect;
				confirmation.SetActive(false);
			}
			//	BACK
			else if ( backBtn.gameObject.activeSelf )
			if ( backBtn.HitTest ( Input.mousePosition ) ) {
				StartCoroutine( shopManager.ChangeStatus (ShopStatus.shopMenu) );
			}
		}
	}
	/// <summary>
	/// Uses the same button handling as SupplyConfirmation but has no yes branch, so nothing can be
	/// bought from this state.
	/// </summary>
	public virtual void SupplySelect ( float dT ) {
		//	GET SUPPLY DESCRIPTION
		if ( Input.GetMouseButtonUp (0) || Input.GetKeyDown ( KeyCode.Escape ) ) {
			//	MAGNUM
			if (magnumBtn.gameObject.activeSelf)
			if ( magnumBtn.HitTest ( Input.mousePosition ) ) {
				item = itemSupply.magnum;
				confirmation.SetActive(true);
				confirmationIcon.texture = magnumIcon;
				confirmationText.text	= "Double Damage";
				amountText.text = PlayerData.magnum.ToString();
				
				status = SupplyConfirmation;
			}
			//	REFLEX
			else if (reflexBtn.gameObject.activeSelf)
			if ( reflexBtn.HitTest ( Input.mousePosition ) ) {
				item = itemSupply.reflex;
				confirmation.SetActive(true);
				confirmationIcon.texture = reflexIcon;
				confirmationText.text	= "Soothing your mind\nRemoving the tremors\nout of your hands";
				
				status = SupplyConfirmation;
				
				amountText.text = PlayerData.reflex.ToString();
			}
			//	ADRENALINE
			else if (adrenalineBtn.gameObject.activeSelf)
			if ( adrenalineBtn.HitTest ( Input.mousePosition ) ) {
				item = itemSupply.adrenaline;
				confirmation.SetActive(true);
				confirmationIcon.texture = adrenalineIcon;
				confirmationText.text = "Boosts reflex, everything\nseems to move slower";
				
				status = SupplyConfirmation;
				
				amountText.text = PlayerData.adrenaline.ToString();
			}
			
			//	BACK
			else if ( backBtn.gameObject.activeSelf )
			if ( backBtn.HitTest ( Input.mousePosition ) ) {
				StartCoroutine( shopManager.ChangeStatus (ShopStatus.shopMenu) );
			}
		}
	}
	
	//	DELEGATION DOT
	public virtual void Supply(float dT) {
		// Throws if called before Start has set status.
		status(dT);
	}
	
	public virtual void Main () {
	}
}
