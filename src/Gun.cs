using UnityEngine;

/// <summary>
/// The weapon component on each gun prefab: base stats, price, upgrade levels and the scope and
/// bipod models that show the zoom and stability levels.
/// </summary>
[System.Serializable]
public class Gun : MonoBehaviour {
	public string		codeName;
	/// <summary>Cash price; 0 once the gun is owned.</summary>
	public int			price;
	
	//	BASE STATS
	public int			damage;
	public int			magCap;
	public int			stability;
	public float		zoom;
	public float		fireRate;
	
	public AudioClip	reloadSound;
	
	//	UPGRADE LEVELS
	public int			damageLevel;
	public int			zoomLevel;
	public int			magLevel;
	public int			stabilityLevel;
	
	/// <summary>
	/// One model per level, filled by ItemManager.StartGame; left null here so instantiated guns
	/// never share a list.
	/// </summary>
	public System.Collections.ArrayList scope;
	public System.Collections.ArrayList bipod;
	
	/// <summary>Shows the scope model of the given level and hides the others.</summary>
	public virtual void SetScope (int level) {
		for (int i = 0; i < scope.Count; i++)
			((GameObject)scope[i]).SetActive(i == level);
	}
	
	/// <summary>Shows the bipod model of the given level and hides the others.</summary>
	public virtual void SetBipod (int level) {
		for (int i = 0; i < bipod.Count; i++)
			((GameObject)bipod[i]).SetActive(i == level);
	}
}
