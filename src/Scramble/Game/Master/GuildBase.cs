using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using Scramble.Game.Master;
using MasterPair=System.Collections.Generic.KeyValuePair<string,Scramble.Game.Master.AbstractData>;
using CommonLib.Data;


namespace Scramble.Game.Master
{
	[Serializable]
    public class GuildBase : IdMatchData
    {
        public static string FIRST_GUILD_ID_KEY = "FIRST_GUILD_ID";

        public static string[] typeStrs = new string[] {"全て","がっつり","そこそこ","まったり"};
        public static int MemberCount_Max = 30;   //  メンバー数の最大

		public string name;
		public string tag;
		public string description;
        public string chat_room_id;
		public int guild_location_id;
		public int activity_type;
		public int approval_type;
		public int need_lower_ranking_point;
		public int member_count;
        public int max_member_count;
		public int emblem_id;
        public int last_board_id;
        public int total_arena_point;

		public static int RankPoint_Max
		{
			get{
				if (ServerDataPool.Instance != null) {
					ConstantMasterData _const_data = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.ConstantMasterData).Search ("guild_need_lower_ranking_point_max") as ConstantMasterData;
					if (_const_data != null) {
						int value;
						bool _isParsed= int.TryParse (_const_data.value, out value);
						if (_isParsed) {
							return value;
						}
					}
				}
				return 3900;
			}
		}


        public string GetApproveTypeStr(bool simpleMode = false)
        {
            if (approval_type == 2)
            {
                return simpleMode ? "不要" : "申請不要";
            }
            return simpleMode ? "必要" : "申請必要";
        }

        public static float lastGuildMembersChangedTime = 0f;
        public static float lastGuildBaseChangedTime = 0f;


        /// <summary>
        /// metaps_api用：　最初行ったギルドIDを記録する.
        /// </summary>
        /// <param name="pGuild"></param>
        /// <returns></returns>
        public static bool MetapsApi_FirstGuild(GuildBase pGuild)
        {
            if( pGuild != null && UserData.IsGuildValid( pGuild.id ) )
            {
                if( !PlayerPrefs.HasKey( FIRST_GUILD_ID_KEY ) )
                {
                    PlayerPrefs.SetInt( FIRST_GUILD_ID_KEY, pGuild.id );
                    MetapsAnalyticsScript.TrackEvent("guild", "guild1");
					return true;
                }
            }
			return false;
        }

        public bool IsGuildDataValid()
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(tag)||string.IsNullOrEmpty(chat_room_id))
            {
                return false;
            }
            return true;
        }

        public static int MaxNameCount = 13;

        public string GetName_WithCharLimit()
        {
            return TextUtil.LimitCharacter( name, MaxNameCount );
        }

        /// <summary>
        /// ドロップダウンメニュー用の配列化.
        /// </summary>
        /// <returns></returns>
        public static List<Dropdown.OptionData> GetOptionData_GuildTypes(bool useForSearch = false)
        {
            List<Dropdown.OptionData> ret = new List<Dropdown.OptionData>();

            int offset_id = useForSearch ? 0 : 1;   //  検索の時は「全て」ありだけど、作成変更の時は無し
            for (int i = offset_id; i < typeStrs.Length; i++)
            {
                ret.Add(new Dropdown.OptionData(typeStrs[i]));
            }
            return ret;
        }

        public static int GetID_GuildTypes(string optionText)
        {
            int ret = 0;    //  なかったら0で返す
            for (int i = 0; i < typeStrs.Length; i++)
            {
                if (optionText.Equals(typeStrs[i]))
                {
                    return i;
                }
            }
            return ret;
        }
        /// <summary>
        /// ドロップダウンメニュー用の配列化.
        /// </summary>
        /// <returns></returns>
        public static List<Dropdown.OptionData> GetOptionData_GuildLocations(bool useForSearch = false)
        {
            List<Dropdown.OptionData> ret = new List<Dropdown.OptionData>();

            if (useForSearch)
            {
                ret.Add(new Dropdown.OptionData("全て"));
            }

            MultiDataList _list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildLocationData) as MultiDataList;
            if (_list != null)
            {
                for (int i = 0; i < _list.GetCount(); i++)
                {
                    GuildLocationData _locData = _list.GetAtIdx(i) as GuildLocationData;
                    ret.Add(new Dropdown.OptionData(_locData.name));
                }
                return ret;
            }
            return ret;
        }

        

        public static int GetID_GuildLocations(string optionText)
        {
            int ret = 0;    //  なかったら0で返す

            MultiDataList _list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildLocationData) as MultiDataList;
            if (_list != null)
            {
                for (int i = 0; i < _list.GetCount(); i++)
                {
                    GuildLocationData _locData = _list.GetAtIdx(i) as GuildLocationData;
                    if (_locData.name.Equals(optionText))
                    {
                        return _locData.id;
                    }
                }
            }
            return ret;   //  該当がなかった場合の返却0
        } 

        public static List<Dropdown.OptionData> GetOptionData_GuildRoles()
        {
            List<Dropdown.OptionData> ret = new List<Dropdown.OptionData>();

            MultiDataList _list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildRoleData) as MultiDataList;
            if (_list != null)
            {
                for (int i = 0; i < _list.GetCount(); i++)
                {
                    GuildRoleData _roleData = _list.GetAtIdx(i) as GuildRoleData;
                    ret.Add(new Dropdown.OptionData(_roleData.name));
                }
            }
            return ret;
        }

        /// <summary>
        /// 自分のギルド情報の取得.
        /// </summary>
        /// <returns></returns>
        public static GuildBase GetMyGuildInfo()
        {
            SingleDataList _list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildSelfData) as SingleDataList;
            if (_list == null)
            {
                return null;
            }
            GuildBase _myGuild = _list.GetAtIdx(0) as GuildBase;
            return _myGuild;
        }

        public static GuildMember[] GetSelfGuildMembers()
        {
            MultiDataList _list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMembersData) as MultiDataList;
            if (_list == null || _list.GetCount() == 0)
            {
                return null;
            }
            GuildMember[] guildMembers = _list.GetDataAll<GuildMember>();
            return guildMembers;
        }

        ///<summary>
        /// ユーザーIDに対応したメンバーの情報を取得
        ///</summary>
        public static GuildMember GetGuildMemberByUserID(int userId)
        {
            MultiDataList _list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMembersData) as MultiDataList;
            if (_list == null || _list.GetCount() == 0)
            {
                return null;
            }

            GuildMember _member = _list.GetData<GuildMember>((AbstractData obj) =>
            {
                GuildMember _gm = obj as GuildMember;
                return (_gm.user != null) && _gm.user.id == userId;
            });
            return _member;
        }

         /// <summary>
        /// 直近の模擬戦データの取得.
        /// </summary>
        /// <returns></returns>
        public static GuildMimicBattleData GetLastMimicBattleData()
        {
            //  まずリストを取得
            AbstractList _myMimicBattleList = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.GuildMimicBattle );
            if( _myMimicBattleList == null || _myMimicBattleList.GetCount() == 0 )
            {
                return null;
            }
            // リストの一番最後を取る
            return _myMimicBattleList.GetAtIdx( _myMimicBattleList.GetCount() - 1) as GuildMimicBattleData;
            //  ※最後がどんな模擬戦かは不明　今のところ直近のMimicBattleList見る用途ではないのでいいかな的な.
        }

         /// <summary>
        /// 
        /// 模擬戦のデータを取得.
        /// </summary>
        /// <returns></returns>
        public static GuildMimicBattleData GetMimicBattleData_ByRoomID(string pRoomID)
        {
            
            AbstractList _myMimicBattleList = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.GuildMimicBattle );
            GuildMimicBattleData _findMimic = _myMimicBattleList.GetData<GuildMimicBattleData>((AbstractData obj) =>
            {
                GuildMimicBattleData _gmb = obj as GuildMimicBattleData;
                return (_gmb.room_id.Equals(pRoomID));
            });
            return _findMimic;
        }


        /// <summary>
        ///  模擬戦の者が募集する秒数を所得.
        /// </summary>
        /// <returns></returns>
        public static int GetMimicRecruitExpireSeconds()
        {
            int _expireSec = 30;

            ConstantMasterData _constExpire = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData)
                .Search("guild_mimic_battle_recruit_expire_sec") as ConstantMasterData;
            if (_constExpire != null)
            {
                _expireSec = int.Parse(_constExpire.value);
            }else{
	# if DEBUG
           MonoBehaviour.print("## GUILD ERROR::: MimicBattle data is not exist.");
		#endif
            }
            return _expireSec;
        }


       

        /// <summary>
        /// 
        /// 模擬戦のデータを取得　ここでは　GuildMimicBattleInfos　のIDのことです.
        /// </summary>
        /// <returns></returns>
        public static GuildMimicBattleData GetMimicBattleData_ByMimicBattleID(int pMimicBattleID)
        {
            AbstractList _myMimicBattleList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMimicBattle);
            GuildMimicBattleData _findMimic = _myMimicBattleList.GetData<GuildMimicBattleData>((AbstractData obj) =>
            {
                GuildMimicBattleData _gmb = obj as GuildMimicBattleData;
                return (_gmb.guild_mimic_battle_id == (int)pMimicBattleID);
            });
            return _findMimic;
        }

        /// <summary> 
        /// 模擬戦のデータを取得　ここでは　GuildMimicBattleChatInfos　のIDのことです.
        /// </summary>
        /// <returns></returns>
        public static GuildMimicBattleData GetMimicBattleData_ByChatID(int pChatBoardID)
        {
            AbstractList _myMimicBattleList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMimicBattle);
            GuildMimicBattleData _findMimic = _myMimicBattleList.GetData<GuildMimicBattleData>((AbstractData obj) =>
            {
                GuildMimicBattleData _gmb = obj as GuildMimicBattleData;
                return (_gmb.chat_id == (int)pChatBoardID);
            });
            return _findMimic;
        }

        public static GuildMimicBattleChatInfo[] GetSelfGuildMimicBattleInfos()
        {
            MultiDataList _list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChatMimicBattleInfos) as MultiDataList;
            if (_list == null || _list.GetCount() == 0)
            {
                return null;
            }
            GuildMimicBattleChatInfo[] _guildMimicBattleInfos = _list.GetDataAll<GuildMimicBattleChatInfo>();
            return _guildMimicBattleInfos;
        }

        public static GuildBoardReplayData[] GetGuildBoardReplayDatas()
        {
            MultiDataList _list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildBoardReplayData) as MultiDataList;
            if (_list == null || _list.GetCount() == 0)
            {
                return null;
            }
            GuildBoardReplayData[] _guildBoadReplayDatas = _list.GetDataAll<GuildBoardReplayData>();
            return _guildBoadReplayDatas;
        }


        /// <summary>
        /// 自分のユーザーデータの取得
        /// </summary>
        /// <returns></returns>
        public static UserData GetMyUserData()
        {
            UserData _userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            return _userData;
        }

        public static UserCardData GetMyUserCard(int masterCardID)
        {
            UserCardList _list = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserCardData ) as UserCardList;
            UserCardData _result = _list.GetData<UserCardData>( ( obj ) =>
            {
                UserCardData _UserCardData = obj as UserCardData;
                return ( _UserCardData.card_id == masterCardID );
            } );
            return _result;
        }

        public static UserMaterialData UpdateMyCardMaterial(UserMaterialData pUpdateData)
        {
            UserMaterialData _selectedMaterial = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData).GetData<UserMaterialData>((obj) =>
            {
                UserMaterialData _userMatData = obj as UserMaterialData;
                return (_userMatData.id == pUpdateData.id && _userMatData.card_id == pUpdateData.card_id && _userMatData.type == pUpdateData.type);
            });
            //  次そのカードを置き換える
            if (_selectedMaterial != null)
            {
                _selectedMaterial.quantity = pUpdateData.quantity;    //  とりあえず枚数だけ変える
            }
            return _selectedMaterial;
        }
        /// <summary>
        /// 自分のギルドメンバーデータの取得
        /// </summary>
        /// <returns></returns>
        public static GuildMember GetMyGuildMember()
        {
            UserData _userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;

            AbstractList _member_list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMembersData);
            if (_member_list == null|| _member_list.GetCount()==0)
            {
                return null;
            }
            //  leaved_atが0なのは在籍中、それ以外は離脱に入る
            GuildMember _member = null;
            int _maxID = 0;
            foreach (GuildMember data in _member_list.GetDataAll<AbstractData>())
            {
                if (data.user != null && data.user.id == _userData.id && data.leaved_at == 0)
                {
                    //  一応すべてを回して、最大IDを返すらしい、ちゃんと在籍中の者のみとしている.
                    if (data.id > _maxID)
                    {
                        _member = data;
                        _maxID = data.id;
                    }
                }
            }
            return _member;
        }

        public static string GetGuildChatToken()
        {
            GuildChatTokenData tokenData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildChatTokenData).GetAtIdx(0) as GuildChatTokenData;
            if (tokenData != null)
            {
                return tokenData.chat_token;
            }
            return string.Empty;
        }

        public static GuildDonateResultData GuildDonateResultData()
        {
            GuildDonateResultData donateResultData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChatMyCardDonateData).GetAtIdx(0) as GuildDonateResultData;
            return donateResultData;
        }

        public static LordSetData GetMyActiveDeckLordData()
        {
            UserLordsData lordList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserLordData).GetAtIdx(0) as UserLordsData;
            UserMyDeckList deckList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
			int _activeDeckId = deckList.GetActiveDeckId ();
			AbstractUserDeckData selectedDeckData = deckList.Search ("deck_no", _activeDeckId) as AbstractUserDeckData;
            int useLordId = selectedDeckData.lord_id;
            return lordList.GetUserLoadData(useLordId);
        }

        public static UserDonateData GetMyDonateInfo()
        {
            SingleDataList _list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserDonateInfo) as SingleDataList;
            if (_list == null)
            {
                return null;
            }
            UserDonateData _myDonate = _list.GetAtIdx(0) as UserDonateData;
            return _myDonate;
        }

        public static GuildRoleData GetGuildRole(int roleID)
        {
            AbstractList _roleList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildRoleData);
            AbstractData[] datas = _roleList.GetDataAll<AbstractData>();
            for (int i = 0; i < datas.Length; i++)
            {
                GuildRoleData _data = datas[i] as GuildRoleData;
                if (_data.id == roleID)
                {
                    return _data;
                }
            }
            return null;
        }

        public static GuildEventInfo GetGuildEventInfo()
        {
            AbstractList _infoList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildEventInfo);
            if (_infoList != null)
            {
                GuildEventInfo info = _infoList.GetAtIdx(0) as GuildEventInfo;
                return info;
            }
            return null;
        }

        public static GuildLocationData GetGuildLocation(int locationID)
        {
            AbstractList _locationList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildLocationData);
            AbstractData[] datas = _locationList.GetDataAll<AbstractData>();
            for (int i = 0; i < datas.Length; i++)
            {
                GuildLocationData _data = datas[i] as GuildLocationData;
                if (_data.id == locationID)
                {
                    return _data;
                }
            }
            return null;
        }

        public static GuildEmblemData[] GetGuildEmblemDatas()
        {
            AbstractList _emblemList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildEmblemData);
            return _emblemList.GetDataAll<GuildEmblemData>();
        }

        public static GuildEmblemData GetGuildEmblemData(int id)
        {
            AbstractList _emblemList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildEmblemData);
            return _emblemList.GetData<GuildEmblemData>((AbstractData obj)=>{return obj.PrimaryKey == id.ToString();});
        }

        /// <summary>
        /// ギルド作成に必要な朱石の個数を取得
        /// </summary>
		public static int GetGuildCreateVermillionStoneCost(){
			int _vermillion = 0;
			ConstantMasterData _const_data = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.ConstantMasterData ).Search( "guild_create_cost" ) as ConstantMasterData; 
			if( _const_data != null )
			{
				_vermillion = int.Parse( _const_data.value );
			}
			else{
	# if DEBUG
			MonoBehaviour.print("## GUILD ERROR::: GuildCreate cost is not exist.");
		#endif
			}
			return _vermillion;
		}


		/// <summary>
		/// ギルド情報を一括で保存
		/// </summary>
		/// <param name="guild"></param>
		/// <param name="guild_members"></param>
		/// <param name="guild_chats"></param>
		/// <param name="myDonate"></param>
        public static void UpdateMyGuildAllInfo(GuildBase guild, GuildMember[] guild_members, GuildBoard[] guild_chats,
                    GuildDonateData[] guild_card_requests = null, GuildMimicBattleChatInfo[] guild_mimicBattleInfos = null,
                    UserDonateData myDonate = null, GuildBoardReplayData[] guildBoardReplays = null, int last_chat_id = 0, string chat_token = "",
                    GuildEventBase guildEvent = null)
        {
            MetapsApi_FirstGuild(guild);   //  実績連携のために追加
            //  一応全削除から
            ClearMyGuildAllInfo();
            //  一応ギルドへの参加情報をユーザーデータに入れてやる
            UserData _user = GetMyUserData();
            if (_user != null && guild != null)
            {
                _user.guild_id = guild.id;
                _user.guild_name = guild.name;
                _user.guild_emblem_id = guild.emblem_id;
            }

            if (guild != null && guild.IsGuildDataValid())
            {
                ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildSelfData, guild);
            }

            if (guild_members != null)
            {
                ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildMembersData, guild_members);

            }

            //  guild chat
            if (guild_chats != null)
            {
                //  guild_chat は当面チャット情報のみにしておく
                List<GuildBoard> tmpList = new List<GuildBoard>(guild_chats);
                tmpList = tmpList.FindAll((GuildBoard obj) =>
                {
                    return (obj.user_id >= 0);
                });
                ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ChatBoardData, tmpList.ToArray());
            }

            //  request
            if (guild_card_requests != null)
            {
                ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildDonateInfosData, guild_card_requests);
            }
            if (myDonate != null)
            {
                ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserDonateInfo, myDonate);
            }


            //  mimicrecru
            if (guild_mimicBattleInfos != null)
            {
                ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ChatMimicBattleInfos, guild_mimicBattleInfos);

            }


            //  Replay
            if (guildBoardReplays != null)
            {
                ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildBoardReplayData, guildBoardReplays);
            }

            //  Event
            if (guildEvent != null)
            {
                ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildEvent, guildEvent);
            }

            GuildChatTokenData _tokenData = new GuildChatTokenData();
            _tokenData.chat_token = chat_token;
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildChatTokenData, _tokenData);
        }

        /// <summary>
        /// ギルドを抜けるときにClearさせる
        /// </summary>
        public static void ClearMyGuildAllInfo(bool isDelete = false)
        {
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildSelfData);
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildMembersData);
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ChatBoardData);
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildDonateInfosData);
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ChatMimicBattleInfos);

            if (isDelete)
            {
                GuildBase.GetMyUserData().guild_id = -1;
            }
        }

    }
}
