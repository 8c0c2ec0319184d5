/*
 * Holds a battle replay. ReplayDataPack keeps a random seed, a battle id and a list of
 * ReplayCardLog entries, each recording which user used which card, when and at what x/z position.
 * CreateData builds a pack from ReplayLogData records, and CreateTestData builds one from a fixed
 * table. SceneRoot_InGame seeds InGameRand from a pack passed as "replayData" and loads the battle
 * master from its battle id.
 */
using System.Collections.Generic;
using Scramble.Game.Master;

namespace Scramble.InGame.Replay
{
	/// <summary>
	/// One recorded card use; all fields are public and can be changed after construction.
	/// </summary>
	public class ReplayCardLog
	{
		public int m_useTime;
		public int m_userId;
		public int m_cardIdx;
		public int m_x;
		public int m_z;

		/// <summary>
		/// The parameter order is user then time, while the fields list time first; callers pass
		/// values by position.
		/// </summary>
		public ReplayCardLog(int user , int time , int card , int x , int z)
		{
			m_useTime = time;
			m_userId = user;
			m_cardIdx = card;
			m_x = x;
			m_z = z;
		}
	}
	public class ReplayDataPack
	{

		/// <summary>
		/// Entries stay in the order they were added, and nothing here sorts them; the test table
		/// is already in ascending time order.
		/// </summary>
		private List<ReplayCardLog> m_data = new List<ReplayCardLog>();


		/// <summary>
		/// randSeed and battleId are 0 until a caller sets them; CreateData sets neither.
		/// </summary>
		public int randSeed { get; set; }
		public int battleId { get; set; }
		/// <summary>
		/// Returns the live list itself, so changes made by callers change the pack.
		/// </summary>
		public List<ReplayCardLog> list { get { return m_data; } }

		//============//

		public void AddData(int user , int time , int cardIdx , int x , int z)
		{
			ReplayCardLog log = new ReplayCardLog( user , time , cardIdx , x , z );
			m_data.Add( log );
		}

		public static ReplayDataPack CreateData(ReplayLogData[] dataList)
		{
			ReplayDataPack pack = new ReplayDataPack();
			foreach (var data in dataList) {
				// Each record's y value goes into the log's z field and its card_id into the card
				// index; an empty array gives an empty pack.
				pack.AddData( data.user_id , data.use_time , data.card_id , data.x , data.y);
			}
			return pack;
		}


		public static ReplayDataPack CreateTestData()
		{
			// Each row is (user, time, card index, x, z); for example, the first row is user 1
			// using card index 2 at time 4720. There are 69 rows, all for users 1 and 2.
			ReplayCardLog[] tlog = new ReplayCardLog[]
			{
				new ReplayCardLog( 1	,4720	,	2	,108521	,-271963),
				new ReplayCardLog( 1	,8050	,	1	,172245	,-257866),
				new ReplayCardLog( 2	,9130	,	0	,154757	,65536),
				new ReplayCardLog( 1	,15610	,	4	,150884	,48426),
				new ReplayCardLog( 2	,15670	,	1	,136240	,48951),
				new ReplayCardLog( 2	,16900	,	2	,124382	,65536),
				new ReplayCardLog( 1	,22690	,	3	,176133	,-119474),
				new ReplayCardLog( 2	,26350	,	4	,122276	,65536),
				new ReplayCardLog( 2	,37270	,	3	,17336	,262144),
				new ReplayCardLog( 1	,38920	,	7	,77224	,-227687),
				new ReplayCardLog( 2	,42310	,	0	,127287	,65536),
				new ReplayCardLog( 1	,49420	,	5	,146557	,-90288),
				new ReplayCardLog( 2	,50230	,	8	,17336	,56890),
				new ReplayCardLog( 1	,53500	,	1	,138475	,-128664),
				new ReplayCardLog( 1	,63760	,	2	,-136849	,-83590),
				new ReplayCardLog( 2	,65350	,	7	,102903	,88296),
				new ReplayCardLog( 2	,67450	,	2	,124534	,65536),
				new ReplayCardLog( 2	,69280	,	8	,101468	,87693),
				new ReplayCardLog( 2	,75730	,	4	,-133580	,150319),
				new ReplayCardLog( 2	,82780	,	3	,107625	,262144),
				new ReplayCardLog( 1	,84760	,	3	,133917	,-168829),
				new ReplayCardLog( 1	,86350	,	7	,98392	,-265896),
				new ReplayCardLog( 2	,91780	,	0	,148483	,65536),
				new ReplayCardLog( 1	,98980	,	6	,-139974	,-59275),
				new ReplayCardLog( 1	,105850	,	1	,-134859	,-50039),
				new ReplayCardLog( 2	,107830	,	5	,-137398	,65536),
				new ReplayCardLog( 2	,109210	,	2	,-135401	,92089),
				new ReplayCardLog( 2	,115600	,	4	,-132019	,262144),
				new ReplayCardLog( 1	,118090	,	2	,151930	,-50039),
				new ReplayCardLog( 1	,124120	,	3	,114982	,-50039),
				new ReplayCardLog( 2	,128530	,	7	,133928	,150579),
				new ReplayCardLog( 1	,129700	,	7	,169994	,118750),
				new ReplayCardLog( 2	,132940	,	0	,128841	,72741),
				new ReplayCardLog( 2	,141760	,	3	,891	,262144),
				new ReplayCardLog( 1	,144760	,	5	,162737	,112792),
				new ReplayCardLog( 1	,147100	,	1	,196608	,108334),
				new ReplayCardLog( 2	,147610	,	2	,162737	,123892),
				new ReplayCardLog( 1	,149440	,	2	,46150	,118750),
				new ReplayCardLog( 2	,149470	,	5	,161412	,151088),
				new ReplayCardLog( 2	,155410	,	7	,179406	,73930),
				new ReplayCardLog( 2	,162190	,	0	,108505	,174175),
				new ReplayCardLog( 2	,164230	,	6	,6174	,262144),
				new ReplayCardLog( 1	,164890	,	3	,147366	,-205605),
				new ReplayCardLog( 1	,167380	,	7	,90437	,-210619),
				new ReplayCardLog( 2	,170110	,	2	,116562	,65536),
				new ReplayCardLog( 1	,172000	,	4	,135578	,-26359),
				new ReplayCardLog( 2	,173440	,	3	,141730	,65536),
				new ReplayCardLog( 1	,173710	,	1	,171251	,-153385),
				new ReplayCardLog( 2	,174880	,	1	,131485	,-117963),
				new ReplayCardLog( 2	,177340	,	0	,135834	,65536),
				new ReplayCardLog( 1	,177970	,	5	,196608	,120584),
				new ReplayCardLog( 1	,180190	,	3	,196608	,120584),
				new ReplayCardLog( 2	,183940	,	5	,196608	,178901),
				new ReplayCardLog( 1	,185170	,	7	,196608	,-57911),
				new ReplayCardLog( 2	,186940	,	7	,185491	,215087),
				new ReplayCardLog( 2	,188080	,	2	,174560	,227537),
				new ReplayCardLog( 2	,191110	,	3	,147784	,65536),
				new ReplayCardLog( 1	,191980	,	0	,171160	,92077),
				new ReplayCardLog( 2	,194170	,	4	,109666	,65536),
				new ReplayCardLog( 1	,197860	,	4	,181385	,14194),
				new ReplayCardLog( 1	,202720	,	5	,44348	,120584),
				new ReplayCardLog( 2	,203050	,	6	,9670	,262144),
				new ReplayCardLog( 1	,205600	,	1	,190904	,120584),
				new ReplayCardLog( 2	,206500	,	0	,44348	,145448),
				new ReplayCardLog( 2	,207850	,	2	,44348	,165428),
				new ReplayCardLog( 2	,209020	,	1	,174622	,138858),
				new ReplayCardLog( 1	,211960	,	3	,184238	,120584),
				new ReplayCardLog( 2	,212650	,	4	,51295	,233774),
				new ReplayCardLog( 1	,215410	,	2	,173671	,-148210),
						   };
			ReplayDataPack pack = new ReplayDataPack();
			foreach (var data in tlog) {
				// Copies each row through AddData, so the pack holds new ReplayCardLog objects
				// rather than the table's.
				pack.AddData( data.m_userId , data.m_useTime , data.m_cardIdx , data.m_x , data.m_z );
			}

			// A fixed seed and battle id go with the table; loaded through SceneRoot_InGame, the
			// seed goes to InGameRand and the id picks the battle master.
			pack.randSeed = 1270630412;
			pack.battleId = 3101;




			return pack;
		}
	}
}
