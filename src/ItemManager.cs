/*
 * Builds a rotating shop display of guns and animates it every frame. StartGame clones the gun
 * prefabs onto a ring and attaches clones of every scope and bipod model to each gun. It registers
 * the guns in PlayerData and starts Connection.LoadProgress, whose callback GunStatsLoaded marks
 * the items ready and sets the wheel's angle step. After that the caller drives one of two
 * per-frame modes: WeaponSelection spins the wheel with a horizontal mouse drag and picks the
 * front gun, while Idle closes the wheel around the equipped gun. The fields wheelSize, index,
 * selectedGun and equippedGun carry the wheel state between calls.
 */
using System;
using System.Collections;
using System.Linq;
using Boo.Lang.Runtime;
using MiniJSON;
using UnityEngine;
using json = MiniJSON.Json;

[AddComponentMenu("Shop/Item Manager"), Serializable]
public class ItemManager : MonoBehaviour
{
    public Gun[] guns;

    public GameObject[] scope;

    public GameObject[] bipod;

    /// <summary>
    /// False from the start of StartGame until GunStatsLoaded runs after progress has loaded.
    /// </summary>
    public bool itemReady;

    private Transform cam;

    /// <summary>
    /// Loop counter shared by every loop over guns in this class, kept as a field rather than a
    /// local.
    /// </summary>
    private int i;

    private ShopManager shopManager;

    private GameObject gunGroup;

    /// <summary>
    /// Index of the gun at the front of the wheel during the current WeaponSelection frame, or -1
    /// when none qualifies; EquipWeapon copies it into equippedGun.
    /// </summary>
    private int selectedGun;

    private int equippedGun;

    private float equippedAngle;

    private float weaponWheel;

    /// <summary>
    /// Angle in degrees between neighbouring guns, 360 divided by the gun count; with 6 guns it is
    /// 60.
    /// </summary>
    private float clickSize;

    private float dragStart;

    /// <summary>
    /// Current drag expressed as a wheel rotation in degrees, with the sign reversed.
    /// </summary>
    private float dragSize;

    private int indexStart;

    /// <summary>
    /// Wheel offset in gun steps: gun i sits at angle (i + index) * clickSize minus dragSize, and
    /// the gun whose angle comes to 0 faces the camera.
    /// </summary>
    private int index;

    private bool selectWeaponRequest;

    /// <summary>
    /// Set by Idle so that the first WeaponSelection frame after it ignores input.
    /// </summary>
    private bool buttonDelayer;

    /// <summary>
    /// Wheel radius from 0 to 15. WeaponSelection grows it and Idle shrinks it by 50 units per
    /// second, so fully opening or closing the wheel takes 0.3 seconds.
    /// </summary>
    private float wheelSize;

    /// <summary>
    /// Must run before the other members: it fills guns with scene instances, and GunStatsLoaded,
    /// called later, sets clickSize.
    /// </summary>
    public virtual void StartGame()
    {
        this.itemReady = false;
        this.cam = Camera.main.transform;
        this.gunGroup = new GameObject();
        this.shopManager = base.GetComponent<ShopManager>();
        this.gunGroup.transform.position = Vector3.zero;
        for (this.i = 0; this.i < this.guns.Length; this.i++)
        {
            // Replaces each prefab reference with its clone, so all later code works on the scene
            // instances.
            this.guns[this.i] = (Gun)UnityEngine.Object.Instantiate(this.guns[this.i]);
            // Places the guns on a circle of radius 10 around the origin, with gun 0 at z = -10.
            // The angle i * 360 / Length is integer arithmetic, so with 7 guns gun 1 sits at 51
            // degrees rather than 51.43.
            this.guns[this.i].transform.position = new Vector3(Mathf.Sin(this.i * 360 / this.guns.Length * Mathf.Deg2Rad) * 10, this.guns[this.i].transform.position.y, -Mathf.Cos(this.i * 360 / this.guns.Length * Mathf.Deg2Rad) * 10);
            this.guns[this.i].transform.eulerAngles = new Vector3(this.guns[this.i].transform.eulerAngles.x, 45, this.guns[this.i].transform.eulerAngles.z);
            this.guns[this.i].transform.parent = this.gunGroup.transform;
            for (int j = 0; j < this.scope.Length; j++)
            {
                this.scope[j] = (GameObject)UnityEngine.Object.Instantiate(this.scope[j]);
                this.scope[j].transform.parent = this.guns[this.i].transform.FindChild("ScopePoint").transform;
                this.scope[j].transform.localPosition = Vector3.zero;
                this.scope[j].transform.localEulerAngles = Vector3.zero;
                this.scope[j].gameObject.SetActive(false);
                // The gun's scope list is created on first use, then gets one entry per scope
                // model.
                if (RuntimeServices.EqualityOperator(this.guns[this.i].scope, null))
                {
                    this.guns[this.i].scope = new ArrayList();
                }
                this.guns[this.i].scope.Add(this.scope[j]);
            }
            // Only the model at the gun's zoomLevel stays visible, so zoomLevel must be a valid
            // index into scope; the same holds for stabilityLevel and bipod below.
            this.scope[this.guns[this.i].zoomLevel].gameObject.SetActive(true);
            for (int j = 0; j < this.bipod.Length; j++)
            {
                this.bipod[j] = (GameObject)UnityEngine.Object.Instantiate(this.bipod[j]);
                this.bipod[j].transform.parent = this.guns[this.i].transform.FindChild("BipodPoint").transform;
                this.bipod[j].transform.localPosition = Vector3.zero;
                this.bipod[j].transform.localEulerAngles = Vector3.zero;
                this.bipod[j].gameObject.SetActive(false);
                if (RuntimeServices.EqualityOperator(this.guns[this.i].bipod, null))
                {
                    this.guns[this.i].bipod = new ArrayList();
                }
                this.guns[this.i].bipod.Add(this.bipod[j]);
            }
            this.bipod[this.guns[this.i].stabilityLevel].gameObject.SetActive(true);
            PlayerData.guns.Add(this.guns[this.i]);
            // Clone names end in "(Clone)", which is stripped before comparing with the stored
            // names; guns the player owns get a price of 0.
            if (PlayerData.ownedPrimary.Contains(this.guns[this.i].gameObject.name.Replace("(Clone)", string.Empty)))
            {
                this.guns[this.i].price = 0;
            }
            // If no gun matches the stored primary, equippedGun keeps its default of 0.
            if (PlayerData.primary == this.guns[this.i].gameObject.name.Replace("(Clone)", string.Empty))
            {
                this.equippedGun = this.i;
            }
        }
        // The items stay not ready until LoadProgress calls GunStatsLoaded.
        base.StartCoroutine(Connection.LoadProgress(this.GunStatsLoaded));
    }

    public virtual void GunStatsLoaded()
    {
        print("Gun Loaded");
        this.itemReady = true;
        for (this.i = 0; this.i < this.guns.Length; this.i++)
        {
            // Applies each gun's current zoomLevel and stabilityLevel through the Gun setters.
            this.guns[this.i].SetScope(this.guns[this.i].zoomLevel);
            this.guns[this.i].SetBipod(this.guns[this.i].stabilityLevel);
        }
        // Shows the stats of the first gun, so the array must hold at least one gun.
        this.shopManager.ShowWeaponStats(this.guns[0]);
        this.HideGuns();
        // clickSize is set only here, and WeaponSelection and Idle divide and multiply by it.
        this.clickSize = 360f / this.guns.Length;
    }

    public virtual void HideGuns()
    {
        if (this.gunGroup)
        {
            this.gunGroup.SetActive(false);
        }
    }

    public virtual void ShowGuns()
    {
        if (this.gunGroup)
        {
            this.gunGroup.SetActive(true);
        }
        this.dragSize = 0;
        // A negative offset of equippedGun makes (equippedGun + index) zero, which puts the
        // equipped gun at the front when the wheel opens.
        this.index = -this.equippedGun;
        this.selectedGun = this.equippedGun;
    }

    /// <summary>
    /// Returns the equipped gun, not the one currently at the front of the wheel.
    /// </summary>
    public virtual Gun GetSelectedGun()
    {
        return this.guns[this.equippedGun];
    }

    public virtual void WeaponSelection(float dT)
    {
        // Reset every frame and set again only if some gun reaches the front; it also stays -1 on
        // the frame skipped below.
        this.selectedGun = -1;
        if (this.buttonDelayer)
        {
            this.buttonDelayer = false;
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            this.dragStart = Input.mousePosition.x;
            this.indexStart = this.index;
        }
        if (Input.GetMouseButton(0))
        {
            // A drag across the whole screen width maps to -240 degrees; for example, moving right
            // by half the width gives -120.
            this.dragSize = (Input.mousePosition.x - this.dragStart) * -240 / Screen.width;
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Snaps the drag to whole gun steps. With clickSize 60 and a dragSize of -120, index
            // grows by 2.
            this.index -= Mathf.RoundToInt(this.dragSize / this.clickSize);
            // Wraps index into 0 to Length-1. For example, -7 with 6 guns becomes -1, then 5, and
            // the modulo keeps 5.
            while (this.index < 0)
            {
                this.index += this.guns.Length;
            }
            this.index %= this.guns.Length;
            this.dragSize = 0;
            this.selectWeaponRequest = true;
        }
        else
        {
            this.selectWeaponRequest = false;
        }
        this.wheelSize += dT * 50;
        this.wheelSize = Mathf.Clamp(this.wheelSize, 0f, 15f);
        for (this.i = 0; this.i < this.guns.Length; this.i++)
        {
            this.guns[this.i].gameObject.SetActive(true);
            // Depth on the wheel: at wheelSize 15 this is -cos(angle) * 15, so the front gun at
            // angle 0 gets z = -15 and a gun at 60 degrees gets -7.5.
            float z = -(15 - this.wheelSize) - Mathf.Cos(Mathf.Deg2Rad * (-this.dragSize + (this.i + this.index) * this.clickSize)) * this.wheelSize;
            Vector3 position = this.guns[this.i].transform.position;
            position.z = z;
            this.guns[this.i].transform.position = position;
            // A gun counts as the front one when its z is at or below -wheelSize. At wheelSize 15
            // that holds only for an angle of exactly 0, so during a partial drag no gun may
            // qualify.
            if (!(this.guns[this.i].transform.position.z > -this.wheelSize))
            {
                this.selectedGun = this.i;
                // Spins the front gun at 30 degrees per second and eases it toward x = 0.
                float y = this.guns[this.i].transform.eulerAngles.y + dT * 30;
                Vector3 eulerAngles = this.guns[this.i].transform.eulerAngles;
                eulerAngles.y = y;
                this.guns[this.i].transform.eulerAngles = eulerAngles;
                float x = Mathf.Lerp(this.guns[this.i].transform.position.x, 0f, dT * 10);
                position = this.guns[this.i].transform.position;
                position.x = x;
                this.guns[this.i].transform.position = position;
            }
            else
            {
                Vector3 eulerAngles = this.guns[this.i].transform.eulerAngles;
                eulerAngles.y = 45f;
                this.guns[this.i].transform.eulerAngles = eulerAngles;
                // Guns that are not at the front face a fixed 45-degree angle and sit at their
                // place on the circle.
                float x = Mathf.Sin(Mathf.Deg2Rad * (-this.dragSize + (this.i + this.index) * this.clickSize)) * this.wheelSize;
                position = this.guns[this.i].transform.position;
                position.x = x;
                this.guns[this.i].transform.position = position;
            }
        }
        // Stats are refreshed only on the frame the mouse is released, and only when a front gun
        // exists.
        if (this.selectWeaponRequest && this.selectedGun >= 0)
        {
            this.shopManager.ShowWeaponStats(this.guns[this.selectedGun]);
        }
    }

    /// <summary>
    /// selectedGun must hold a valid index, which is true only right after a WeaponSelection frame
    /// that found a front gun.
    /// </summary>
    public virtual Gun EquipWeapon()
    {
        this.equippedGun = this.selectedGun;
        return this.guns[this.equippedGun];
    }

    public virtual void Idle(float dT)
    {
        // Makes the next WeaponSelection call skip one frame, so the click that left this mode
        // does not also act as a drag.
        this.buttonDelayer = true;
        this.wheelSize -= dT * 50;
        this.wheelSize = Mathf.Clamp(this.wheelSize, 0f, 15f);
        for (this.i = 0; this.i < this.guns.Length; this.i++)
        {
            // Same ring formula as WeaponSelection, but centred on equippedGun with no drag, so
            // the equipped gun stays at angle 0.
            float z = -(15 - this.wheelSize) - Mathf.Cos(Mathf.Deg2Rad * ((this.i - this.equippedGun) * this.clickSize)) * this.wheelSize;
            Vector3 position = this.guns[this.i].transform.position;
            position.z = z;
            this.guns[this.i].transform.position = position;
            if (this.i == this.equippedGun)
            {
                // In the customize menu the equipped gun eases toward x = -2 and a 140-degree yaw.
                // In other menus it centres and spins.
                if (this.shopManager.currentMenu == ShopStatus.customize)
                {
                    float x = Mathf.Lerp(this.guns[this.i].transform.position.x, -2f, dT * 10);
                    position = this.guns[this.i].transform.position;
                    position.x = x;
                    this.guns[this.i].transform.position = position;
                    float y = Mathf.LerpAngle(this.guns[this.i].transform.eulerAngles.y, 140f, dT * 10);
                    Vector3 eulerAngles = this.guns[this.i].transform.eulerAngles;
                    eulerAngles.y = y;
                    this.guns[this.i].transform.eulerAngles = eulerAngles;
                }
                else
                {
                    float x = Mathf.Lerp(this.guns[this.i].transform.position.x, 0f, dT * 10);
                    position = this.guns[this.i].transform.position;
                    position.x = x;
                    this.guns[this.i].transform.position = position;
                    float y = this.guns[this.i].transform.eulerAngles.y + dT * 30;
                    Vector3 eulerAngles = this.guns[this.i].transform.eulerAngles;
                    eulerAngles.y = y;
                    this.guns[this.i].transform.eulerAngles = eulerAngles;
                }
                this.guns[this.i].gameObject.SetActive(true);
            }
            else
            {
                float x = Mathf.Sin(Mathf.Deg2Rad * ((this.i - this.equippedGun) * this.clickSize)) * this.wheelSize;
                position = this.guns[this.i].transform.position;
                position.x = x;
                this.guns[this.i].transform.position = position;
                // Guns that are not equipped are hidden once the wheel radius falls below 1.
                if (!(this.wheelSize >= 1))
                {
                    this.guns[this.i].gameObject.SetActive(false);
                }
            }
        }
    }
}
