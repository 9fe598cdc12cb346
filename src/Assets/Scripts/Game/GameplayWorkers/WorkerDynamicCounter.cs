/*
 * Keeps on-screen counters in step with the object tracker. Each time an object is added to or
 * removed from tracking, every tracked object implementing IDynamicCounter shows its GemsLeft
 * reduced by the number of tracked gems and power-ups. A counter object that was just removed then
 * shows its full GemsLeft again.
 */
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

namespace Assets.Scripts.Game.GameplayWorkers
{
	class WorkerDynamicCounter : BaseWorker
	{
		private IObjectTracker<BaseGameObject> _objectTracker;

		public WorkerDynamicCounter(ICellSuperVisor cellSuperVisor) : base(cellSuperVisor)
		{
			_objectTracker = ObjectTracker.Instance;
			_objectTracker.Changed += ObjectTrackerChanged;
		}

		private void ObjectTrackerChanged(object sender, BaseGameObjectEventArgs args)
		{
			if (args.Info == "Object Added To Track" || args.Info == "Object Removed from Track")
			{
				List<BaseGameObject> gameObjectList = _objectTracker.TrackListOfGameObjects;
				List<IDynamicCounter> iDynamicCounterObjectsList = new List<IDynamicCounter>();

				foreach (BaseGameObject baseGameObject in gameObjectList)
				{
					IDynamicCounter iDynamicObject = baseGameObject as IDynamicCounter;
					if (iDynamicObject != null)
					{
						iDynamicCounterObjectsList.Add(iDynamicObject);
					}
				}

				List<BaseGameObject> gemsAndPowerUps = Helper.FindAll(gameObjectList,
					e => e.ObjectGroup == ObjectGroupEnum.Gem || e.ObjectGroup == ObjectGroupEnum.PowerUps);
				int gemsAndPowerUpsCount = gemsAndPowerUps.Count;
				foreach (IDynamicCounter dynamicCounterObject in iDynamicCounterObjectsList)
				{
					// The shown value is clamped at zero: GemsLeft 5 with 3 tracked gems shows 2,
					// and with 7 tracked gems it shows 0.
					dynamicCounterObject.UpdateCounterView(System.Math.Max(0, dynamicCounterObject.GemsLeft - gemsAndPowerUpsCount));
				}
			}

			// Runs after the preview loop, so the object just removed from tracking ends up
			// showing its unreduced count.
			if (args.Info == "Object Removed from Track")
			{
				IDynamicCounter dyncamicCounterObjectInfo = args.GemObjectSender as IDynamicCounter;
				if (dyncamicCounterObjectInfo != null)
				{
					dyncamicCounterObjectInfo.UpdateCounterView(dyncamicCounterObjectInfo.GemsLeft);
				}
			}
		}

		protected override void UpdateChangedCallBack(object sender, System.EventArgs e)
		{
		}

		protected override void PreUpdateChangedCallBack(object sender, System.EventArgs e)
		{
		}

		protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
		{
		}
	}
}
