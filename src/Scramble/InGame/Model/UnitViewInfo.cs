/*
 * Holds a unit's scene view and status UI together with the name, size and camera direction read
 * once at construction, and forwards each view update to both views. Either view may be null, and
 * every method that touches one checks it first. The boolean marks stay set until a Demark call
 * clears them, so a mark set between two updates is still visible to the view's next UpdateView.
 * The status UI is initialized in the constructor unless the spawn argument defers it.
 */
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.InGame.View;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// ユニットの表示情報: its view and status UI, and the marks that cards and the footer set for
	/// one view update (the view reads them in UpdateView and clears them with Demark*).
	/// </summary>
	public class UnitViewInfo
	{
		private UnitView m_view;
		private UnitUIView m_uiView;
		private string m_name;
		private UnitMasterData.UnitSize m_size;
		private Player.ConnectionType m_ownerType;
		private UnitArgBase m_unitArg;
		private float m_cameraDirection;

		private bool m_cardEffectMark;
		private bool m_targetingRangeMark;
		private bool m_teamColorShow;

		public UnitViewInfo(UnitRecord record, UnitView view, UnitUIView uiView, Unit owner, Player.ConnectionType ownerType, ViewManager viewManager, UnitArgBase unitArg)
		{
			m_view = view;
			m_uiView = uiView;
			m_name = record.GetName();
			m_size = record.GetUnitSize();
			m_ownerType = ownerType;
			m_unitArg = unitArg;
			// The visitor side sees the board turned half a turn.
			m_cameraDirection = Utility.GetBoardAbsoluteLocation() == Board.AbsoluteLocation.NEGATIVE ? -1f : 1f;

			// A null argument also counts as asking for the UI, so callers that defer must pass an
			// argument with initWithUI false and call InitializeUI themselves.
			if (unitArg == null || unitArg.initWithUI)
			{
				InitializeUI(owner, viewManager);
			}
		}

		public UnitView view { get { return m_view; } }
		public UnitUIView uiView { get { return m_uiView; } }
		public string name { get { return m_name; } }
		public UnitMasterData.UnitSize size { get { return m_size; } }
		public float cameraDirection { get { return m_cameraDirection; } }

		public bool cardEffectMark { get { return m_cardEffectMark; } }
		public bool targetingRangeMark { get { return m_targetingRangeMark; } }
		public bool teamColorShow { get { return m_teamColorShow; } }

		public void MarkCardEffect() { m_cardEffectMark = true; }
		public void DemarkCardEffect() { m_cardEffectMark = false; }
		public void MarkCardTargeting() { m_targetingRangeMark = true; }
		public void DemarkCardTargeting() { m_targetingRangeMark = false; }
		public void MarkTeamColor() { m_teamColorShow = true; }
		public void DemarkTeamColor() { m_teamColorShow = false; }

		public void InitializeUI(Unit owner, ViewManager viewManager)
		{
			if (m_uiView != null)
			{
				// Needs owner.unitCreateInfo to be set, because the level it shows is read from it
				// at this point.
				m_uiView.Initialize(owner, m_name, owner.unitCreateInfo.nowlevel, m_ownerType, viewManager, m_unitArg);
			}
		}

		/// <summary>UIの位置をユニットに合わせて更新するか</summary>
		public void SetUiPositionUpdate(bool isUpdate)
		{
			if (m_uiView != null)
			{
				// Has no effect on a unit without a status UI.
				m_uiView.isUpdatePosition = isUpdate;
			}
		}

		/// <summary>
		/// The scene view updates before the status UI, and both get the same owner and controller.
		/// </summary>
		public void UpdateView(Unit owner, InGameController controller)
		{
			if (m_view != null)
			{
				m_view.UpdateView(owner, controller);
			}
			if (m_uiView != null)
			{
				m_uiView.UpdataUI(owner, controller);
			}
		}
	}
}
