/*
 * Holds battle state as read from JSON: fields keyed by FieldType, characters keyed by number, the
 * field where each character stands, a start time converted by MicrosecondEpochConverter, and a
 * nickname list.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

/// <summary>
/// 배틀 정보.
/// </summary>
public class Battle
{
	/// <summary>
	/// 각 구역.
	/// </summary>
	[JsonProperty("fields")]
	public Dictionary<FieldType, Field> fields;

	/// <summary>
	/// 각 구역별 멤버.
	/// </summary>
	[JsonProperty("fieldCharacters")]
	public Dictionary<int, FieldCharacter> fieldCharacters;

	/// <summary>
	/// 멤버별 위치한 구역.
	/// </summary>
	[JsonProperty("characterLocations")]
	public Dictionary<int, FieldType> characterLocations;

	/// <summary>
	/// 배틀 시작 일시
	/// </summary>
	[JsonProperty("battleStartDtm")]
	[JsonConverter(typeof(MicrosecondEpochConverter))]
	public DateTime battleStartDtm;
	
	/// <summary>
	/// Read under key nns, and left null when that key is missing.
	/// </summary>
	[JsonProperty("nns")]
	public List<string> Nicknames;
}
