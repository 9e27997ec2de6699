/*
 * Fills a grid with profile item objects built from a prefab. CreateItem instantiates the prefab
 * under the grid, resets its transform, initialises its LobbyProfileItem and records it in
 * listItem. Disabling the component runs Close, which destroys every recorded object.
 */
using BlackSurvival.Model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyProfileItemList : MonoBehaviour
{
	private GameObject[] potential;

	private LobbyProfileItem[] potentialItem;

	private const int defaultPotential = 6001;

	private UIGrid grid;

	private List<GameObject> listItem;

	private void Awake()
	{
		this.grid = GameUtil.Bind<UIGrid>(base.transform, "Inventory/Grid");
		this.listItem = new List<GameObject>();
	}

	public void Init(List<UserPotentialSkill> potentialList)
	{
		this.grid.Reposition();
	}

	private void OnDisable()
	{
		this.Close();
	}

	private string GetSpriteName(UserPotentialSkill potential)
	{
		// Looks up the skill by the potential's skill id in GameDB and returns that skill's icon
		// sprite name.
		return GameDB.skill.Find(potential.skillId).GetIconSprite();
	}

	private void CreateItem(string spriteName, string expired, bool isPotential = true)
	{
		GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/ProfileItem"));
		itemObject.transform.SetParent(this.grid.transform);
		// SetParent keeps the world position by default, so scale and local position are reset
		// here; this lets the grid alone decide where the item sits.
		itemObject.transform.localScale = Vector3.one;
		itemObject.transform.localPosition = Vector3.zero;
		itemObject.GetComponent<LobbyProfileItem>().Init(spriteName, expired, isPotential);
		this.listItem.Add(itemObject);
	}

	private void Close()
	{
		for (int i = 0; i < this.listItem.Count; i++)
		{
			UnityEngine.Object.Destroy(this.listItem[i]);
		}
	}
}
