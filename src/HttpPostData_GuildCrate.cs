/*
 * Serializable data holder for guild settings; it adds public fields to the request-parameter base
 * type and contains no logic.
 */
using Norberex.BaseSystem.Http;
using System;
using UnityEngine;

[Serializable]
public class HttpPostData_GuildCrate : AbstractHttpJsonRequestParam
{
	public string name;

	public int emplem_id;

	public int activity_type;

	public int need_lower_ranking_point;

	public string description;

	public int guild_location_id;

	public int approval_type;
}
