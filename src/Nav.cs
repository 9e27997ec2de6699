/*
 * Serialized navigation presets: a user's named and numbered group holds presets, and each preset
 * places one item code into a slot.
 */
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;
using Newtonsoft.Json;

public class NavPreset
{
	[JsonProperty("pid")]
	public long presetId;

	[JsonProperty("gid")]
	public int groupId;

	[JsonProperty("sn")]
	public int slotNum;

	[JsonProperty("itm")]
	public int item;
}

public class NavPresetGroup
{
	[JsonProperty("gid")]
	public int groupId;

	[JsonProperty("un")]
	public long userNum;

	[JsonProperty("gn")]
	public int groupNum;

	[JsonProperty("gnm")]
	public string groupName;

	[JsonProperty("ps")]
	public List<NavPreset> presets;
	
}
