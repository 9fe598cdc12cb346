using System;
using System.Collections.Generic;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Server.Exchange
{
    /// <summary>
    /// Energy sent between friends. Gifts sent and accepted are collected here and go to the
    /// server on the next synchronization, which also brings the gifts received.
    /// </summary>
    public class ExchangeManager : UnitySingleton<ExchangeManager>
    {
        #region Fields

        /// <summary>
        /// Energy a gift gives.
        /// </summary>
        private const int GiftEnergy = 1;

        private readonly List<string> _sendIds = new List<string>();
        private readonly List<string> _acceptIds = new List<string>();
        private ExchangeRequest _request;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the gifts received are known again.
        /// </summary>
        public event Action Updated;

        #endregion

        #region Properties

        /// <summary>
        /// The players whose energy gift waits to be accepted, one entry a gift.
        /// </summary>
        public List<UserData> ReceivedRequests { get; private set; }

        public bool IsReceivedRequests
        {
            get { return ReceivedRequests.Count > 0; }
        }

        #endregion

        #region Unity

        protected override void LateAwake()
        {
            ReceivedRequests = new List<UserData>();
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Forgets the last player's gifts when the player signs out.
        /// </summary>
        public void Initialize()
        {
            ServerTools.Instance.LoginStateChanged += ServerTools_LoginStateChanged;
        }

        public void CheckState()
        {
            Synchronize();
        }

        /// <summary>
        /// Sends one energy to the player and synchronizes at once.
        /// </summary>
        public void SendEnergy(string userId)
        {
            SendEnergy(new[] { userId }, true);
        }

        public void SendEnergy(IEnumerable<string> userIds, bool isNeedSynchronize)
        {
            _sendIds.AddRange(userIds);
            if (isNeedSynchronize)
            {
                Synchronize();
            }
        }

        /// <summary>
        /// Takes the energy of one gift from that player; without such a gift nothing happens.
        /// </summary>
        public void AcceptEnergy(string userId, bool isNeedSynchronize)
        {
            var gift = ReceivedRequests.Find(sender => sender.Id == userId);
            if (gift == null)
            {
                return;
            }
            ReceivedRequests.Remove(gift);
            _acceptIds.Add(userId);
            UserStorage.Instance.ModifyEnergy(GiftEnergy);
            UserStorage.Instance.Save();

            if (isNeedSynchronize)
            {
                Synchronize();
            }
        }

        /// <summary>
        /// Sends the gifts sent and accepted since the last time and brings the gifts received.
        /// Needs a signed-in player; one synchronization runs at a time.
        /// </summary>
        public void Synchronize()
        {
            if (!ServerTools.Instance.IsLogged || (_request != null && _request.IsBusy))
            {
                return;
            }
            var sendIds = new List<string>(_sendIds);
            var acceptIds = new List<string>(_acceptIds);
            _sendIds.Clear();
            _acceptIds.Clear();

            _request = new ExchangeRequest(sendIds, acceptIds, this);
            _request.Completed += ExchangeRequest_Completed;
            // What did not reach the server goes with the next synchronization.
            _request.Error += (o, args) =>
            {
                _sendIds.AddRange(sendIds);
                _acceptIds.AddRange(acceptIds);
            };
            _request.RunAsync();
        }

        #endregion

        #region Event handlers

        private void ExchangeRequest_Completed(object sender, ExchangeRequestData e)
        {
            ReceivedRequests = e.Received;
            var handler = Updated;
            if (handler != null) handler();
        }

        private void ServerTools_LoginStateChanged()
        {
            if (!ServerTools.Instance.IsLogged)
            {
                _sendIds.Clear();
                _acceptIds.Clear();
                ReceivedRequests = new List<UserData>();
            }
        }

        #endregion
    }
}
