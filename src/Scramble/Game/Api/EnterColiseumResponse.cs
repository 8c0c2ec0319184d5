/*
 * Holds the enter-coliseum reply, and its Execute replaces the user, user item and user coliseum
 * entries in the shared ServerDataPool with the received values.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api{
[System.Serializable]
public class EnterColiseumResponse : AbstractApiResponse
{
	[SerializeField] public UserData user;
	[SerializeField] public UserItemData[] user_items;
	[SerializeField] public UserColiseumData user_coliseum;

	public EnterColiseumResponse () : base() {}

	public override void Execute ()
	{
		ServerDataPool pool = ServerDataPool.Instance;

		// Each type is cleared just before its AddData, so the pool keeps only this reply's data
		// for that type.
		pool.Clear(ServerDataPool.eDataType.UserData);
		pool.AddData(ServerDataPool.eDataType.UserData, user);

		pool.Clear(ServerDataPool.eDataType.UserItemData);
		pool.AddData(ServerDataPool.eDataType.UserItemData, user_items);

        pool.Clear(ServerDataPool.eDataType.UserColiseumData);
        pool.AddData(ServerDataPool.eDataType.UserColiseumData, user_coliseum);
	}
}
}
