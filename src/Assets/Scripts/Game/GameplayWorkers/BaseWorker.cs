/*
 * Base classes for gameplay workers driven by the cell supervisor's PreUpdateChanged and
 * UpdateChanged events. A worker attaches its callbacks to those events and keeps a list of
 * special points. It exposes IsActive and IsInWork flags that other workers inspect through the
 * supervisor's worker list, and it raises its own Changed event through OnChanged. The compositor
 * holds child workers in a local repository. Its activity flags are true when any child's are,
 * pre-update subscription and both unsubscriptions cascade to the children, and each pre-update
 * resets every child to its default state.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.CellSuperVisor.Helpers;
using Assets.Scripts.Game.GameplayWorkers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.GameplayWorkers
{
    abstract class BaseWorker : IParticipate
    {
        protected readonly GridDimension _GridDimension;

        protected readonly IGamePlayHelper<BaseGameObject> _GamePlayHelper;

        /// <summary>
        /// Creates SpecialPoints; the supervisor-taking constructor chains here first so that
        /// SetDefaultState has a list to clear. A worker built only through this constructor has no
        /// CellSuperVisor, which the subscribe and worker-query methods dereference.
        /// </summary>
        protected BaseWorker()
        {
            SpecialPoints = new List<Point>();
        }

        protected BaseWorker(ICellSuperVisor cellSuperVisor) : this()
        {
            CellSuperVisor = cellSuperVisor;
            _GridDimension = cellSuperVisor.GridDimension;
            _GamePlayHelper = cellSuperVisor.PlayHelper;

            SetDefaultState();
        }
		

        public event EventHandler<EventArgsGeneric<object>> Changed;
        public virtual void SubscribeUpdate()
        {
            CellSuperVisor.UpdateChanged += UpdateChangedCallBack;
        }

        public virtual void SubscribePreUpdate()
        {
            CellSuperVisor.PreUpdateChanged += PreUpdateChangedCallBack;
        }

        public virtual void UnSubscribeUpdate()
        {
            CellSuperVisor.UpdateChanged -= UpdateChangedCallBack;
        }

        public virtual void UnSubscribePreUpdate()
        {
            CellSuperVisor.PreUpdateChanged -= PreUpdateChangedCallBack;
        }

        protected abstract void UpdateChangedCallBack(object sender, EventArgs e);
        protected abstract void PreUpdateChangedCallBack(object sender, System.EventArgs e);
        /// <summary>
        /// Clears the special points and both flags, but leaves the event subscriptions in place.
        /// </summary>
        public void SetDefaultState()
        {
            if (SpecialPoints != null)
            {
                SpecialPoints.Clear();
            }
            IsActive = false;
            IsInWork = false;
        }

        /// <summary>
        /// Compares by reference to skip this worker, so it reports whether any other worker is
        /// active; an empty worker list gives false.
        /// </summary>
        protected virtual bool IsWorkersActive()
        {
            IEnumerable<BaseWorker> workers = CellSuperVisor.GetWorkers();
            foreach (BaseWorker worker in workers)
            {
                if (worker.IsActive)
                {
                    if (worker != this)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected virtual bool IsWorkersInWork()
        {
            IEnumerable<BaseWorker> workers = CellSuperVisor.GetWorkers();
            foreach (BaseWorker worker in workers)
            {
                if (worker.IsInWork)
                {
                    if (worker != this)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
		
        /// <summary>
        /// Detaches both callbacks and clears the flags, but unlike SetDefaultState it keeps
        /// SpecialPoints.
        /// </summary>
        public virtual void StopActivity()
        {
            UnSubscribePreUpdate();
            UnSubscribeUpdate();
			
            IsActive = false;
            IsInWork = false;
        }	
	
	
        protected abstract void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects);

        protected virtual bool CheckValidationForUpdate()
        {
            return true;
        }

        protected virtual bool CheckValidationForPreUpdate()
        {
            return true;
        }

        /// <summary>
        /// Runs the pre-update logic directly, bypassing both the event and
        /// CheckValidationForPreUpdate.
        /// </summary>
        public void IndependentStart(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            PreUpdateManageWorker(trackedPoints, trackedObjects);
        }

        public ICellSuperVisor CellSuperVisor
        {
            get;
            private set;
        }

		private bool _isActive;
        public virtual bool IsActive
        {
            get { return _isActive; }
			protected set { _isActive = value; }
        }

        private bool _isInWork;
        public virtual bool IsInWork
        {
            get { return _isInWork; }
            protected set { _isInWork = value; }
        }

        /// <summary>
        /// The base worker has no children, so both lookups return null; the compositor overrides
        /// them to search its local repository.
        /// </summary>
        public virtual BaseWorker GetWorkerByType(Type type)
        {
            return null;
        }

        public virtual BaseWorker GetWorkerByType<T>()
        {
            return null;
        }
		
		public List<Point> SpecialPoints
		{
			get;
			protected set;
		}

        public void OnChanged(string eventInfo, object someObject)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null dereference.
            var handler = Changed;
            if (handler != null)
            {
                var eventArgs = new EventArgsGeneric<object>()
                {
                    Info = eventInfo,
                    SomeObject = someObject
                };
                handler(this, eventArgs);
            }
        }

        public virtual void OnChangedCallBack(object sender, EventArgsGeneric<object> eventArgsGeneric)
        {

        }
    }

    abstract class BaseWorkerCompositor : BaseWorker
    {
        protected WorkersRepository<BaseWorker> _WorkerLocalRepository;
        protected bool _IsActive;

        protected BaseWorkerCompositor(ICellSuperVisor cellSuperVisor) : base(cellSuperVisor)
        {
            _WorkerLocalRepository = new WorkersRepository<BaseWorker>(cellSuperVisor);
        }

        /// <summary>
        /// Derived from the children in the local repository, so it is false when there are none.
        /// The base constructor calls SetDefaultState, and through it this setter, before
        /// _WorkerLocalRepository is assigned, so the setter must not touch the repository.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                IEnumerable<BaseWorker> workers = _WorkerLocalRepository.GetAll();
                foreach (BaseWorker worker in workers)
                {
                    if (worker.IsActive)
                    {
                        return true;
                    }
                }
                return false;
            }
            protected set
            {
                _IsActive = value;
            }
        }

        public override bool IsInWork
        {
            get
            {
                IEnumerable<BaseWorker> workers = _WorkerLocalRepository.GetAll();
                foreach (BaseWorker worker in workers)
                {
                    if (worker.IsInWork)
                    {
                        return true;
                    }
                }
                return false;
            }
            protected set
            {
                _IsActive = value;
            }
        }

        protected override void UpdateChangedCallBack(object sender, EventArgs e)
        {
            if (!CheckValidationForUpdate())
            {
                return;
            }
        }

        /// <summary>
        /// Runs on each pre-update that passes validation and puts every child back in its default
        /// state.
        /// </summary>
        protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
        {
            if (!CheckValidationForPreUpdate())
            {
                return;
            }

            IEnumerable<BaseWorker> workers = _WorkerLocalRepository.GetAll();
            foreach (BaseWorker worker in workers)
            {
                worker.SetDefaultState();
            }
        }

        public override BaseWorker GetWorkerByType(Type type)
        {
            return _WorkerLocalRepository.GetByType(type);
        }

        public override BaseWorker GetWorkerByType<T>()
        {
            return _WorkerLocalRepository.GetByType(typeof(T));
        }

        /// <summary>
        /// Subscribes this compositor and then each child, so one call wires the whole group to the
        /// pre-update event.
        /// </summary>
        public override void SubscribePreUpdate()
        {
            base.SubscribePreUpdate();

            SubscribeWorkersInLocalRepositoryPreUpdate();
        }

        /// <summary>
        /// Both unsubscribe overrides detach this compositor and then every child.
        /// </summary>
        public override void UnSubscribePreUpdate()
        {
            base.UnSubscribePreUpdate();

            var workers = _WorkerLocalRepository.GetAll();
            foreach (var worker in workers)
            {
                worker.UnSubscribePreUpdate();
            }
        }

        public override void UnSubscribeUpdate()
        {
            base.UnSubscribeUpdate();

            var workers = _WorkerLocalRepository.GetAll();
            foreach (var worker in workers)
            {
                worker.UnSubscribeUpdate();
            }
        }

        protected virtual void SubscribeWorkersInLocalRepositoryPreUpdate()
        {
            IEnumerable<BaseWorker> workers = _WorkerLocalRepository.GetAll();
            foreach (BaseWorker worker in workers)
            {
                worker.SubscribePreUpdate();
            }
        }
    }
}
