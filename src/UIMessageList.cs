using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Configuration;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Friends;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Server.Friends;
using UnityEngine;

/// <summary>
/// The inbox's list of messages: a row for each energy gift received (accept takes the energy)
/// and a row for the gems earned by invited friends who joined (OK takes the gems). A row goes
/// once accepted; accept all takes every message.
/// </summary>
public class UIMessageList : MonoBehaviour
{
    private class MessageRow
    {
        public UIFriendMessageType.TypeListMessages Type;
        public string Id;
        public GameObject Row;
    }

    [SerializeField]
    private UIGrid _grid;

    private readonly List<MessageRow> _rows = new List<MessageRow>();

    /// <summary>
    /// Builds the rows for the messages there are now, in the popup of that type.
    /// </summary>
    public void Initialization(UIElementType type)
    {
        DestroyAllItem();

        var index = 0;
        foreach (var sender in ExchangeManager.Instance.ReceivedRequests)
        {
            var row = AddRow(Strings.PathMessageAccept, UIFriendMessageType.TypeListMessages.MessageAccept, sender.Id);
            row.GetComponent<UIMessageAccept>().Initialization(sender.Name, sender.Id, this, index);
            index++;
        }

        if (FriendsManager.Instance.Awards > 0)
        {
            var userId = ServerTools.Instance.User.Id;
            var row = AddRow(Strings.PathMessageAward, UIFriendMessageType.TypeListMessages.MessageAward, userId);
            row.GetComponent<UIMessageAward>().Initialization(FriendsManager.Instance.Awards, userId, this, index);
        }

        _grid.Reposition();
    }

    /// <summary>
    /// Takes every message as its row's button would: each gift's energy, then the invite awards.
    /// </summary>
    public void AcceptAll()
    {
        foreach (var sender in ExchangeManager.Instance.ReceivedRequests.ToList())
        {
            ExchangeManager.Instance.AcceptEnergy(sender.Id, false);
            PlatformServices.Instance.LogEnergyReceiving(sender.Id);
        }

        if (FriendsManager.Instance.Awards > 0)
        {
            FriendsManager.Instance.AcceptAwards();
            InviteManager.Instance.RemoveInviteFriends(ServerTools.Instance.User.Id);
        }
    }

    public void DestroyAllItem()
    {
        foreach (var row in _rows)
        {
            NGUITools.Destroy(row.Row);
        }
        _rows.Clear();
        _grid.Reposition();
    }

    /// <summary>
    /// Removes one row of that kind for that player.
    /// </summary>
    public void DestroyItem(UIFriendMessageType.TypeListMessages type, string id)
    {
        var row = _rows.FirstOrDefault(r => r.Type == type && r.Id == id);
        if (row == null)
        {
            return;
        }
        _rows.Remove(row);
        NGUITools.Destroy(row.Row);
        _grid.Reposition();
    }

    private GameObject AddRow(string prefabPath, UIFriendMessageType.TypeListMessages type, string id)
    {
        var row = Instantiate(Resources.Load(prefabPath)) as GameObject;
        _grid.AddChild(row.transform);
        row.transform.localScale = Vector3.one;
        _rows.Add(new MessageRow { Type = type, Id = id, Row = row });
        return row;
    }
}
