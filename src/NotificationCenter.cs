using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Notification {
    public Hashtable userInfo;
}

public class NotificationGroup {
	/// <summary>
	/// Each sender has one handler. Repeated registrations from the same sender are combined into a
	/// single multicast delegate.
	/// </summary>
	public Dictionary<object, NotifyEventHandler> scPairs = new Dictionary<object, NotifyEventHandler>();
}

/// <summary>
/// 通知中心类
/// </summary>
public class NotificationCenter {

    static readonly NotificationCenter _singleton = new NotificationCenter();

	public NotificationCenter ()
	{
	}

    Dictionary<string, NotificationGroup> _notiTable = new Dictionary<string, NotificationGroup>();
    
    /// <summary>
	/// Gets the default center.
	/// </summary>
	/// <returns>
	/// The default center.
	/// </returns>
	public static NotificationCenter DefaultCenter() {
		return _singleton;
	}
	
	/// <summary>
	/// Adds the observer of the notification.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='name'>
	/// Name.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void addObserver(object sender, string name, NotifyEventHandler callback) {
		NotificationGroup gp;
		if (_notiTable.ContainsKey(name)) {
			gp = _notiTable[name];
		} else  {
			gp = new NotificationGroup();
			_notiTable[name] = gp;
		}
		if (gp.scPairs.ContainsKey(sender)) {
			// Combining keeps the earlier callbacks. removeObserver(sender, name) then drops all
			// of them together.
			gp.scPairs[sender] = (NotifyEventHandler)Delegate.Combine(gp.scPairs[sender], callback);
		} else {
			gp.scPairs[sender] = callback;
		}
    }

	/// <summary>
	/// Posts the notification.
	/// </summary>
	/// <param name='name'>
	/// Notification name
	/// </param>
	/// <param name='userInfo'>
	/// User dictionary.
	/// </param>
    public void postNotification(string name, Hashtable userInfo) {
		// Posting a name that nobody observes does nothing.
		if (!_notiTable.ContainsKey(name)) return;
		NotificationGroup notiGrp = _notiTable[name];
        if ( notiGrp != null ) {
			Notification noti = new Notification();
			noti.userInfo = userInfo;
            // Handlers run later on the main thread through Loom, not during this call. The
            // observer set is read when the queued action runs, not when the post is made.
            Loom.QueueOnMainThread(() => {
                foreach (NotifyEventHandler ci in notiGrp.scPairs.Values) {
                    ci(noti);
                }
            });
		}
    }

	/// <summary>
	/// Removes the observer of the notification. This means the notification will not notify the sender anymore.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='name'>
	/// Name.
	/// </param>
    public void removeObserver(object sender, string name) {
		if (!_notiTable.ContainsKey(name)) return;
		NotificationGroup notiGrp = _notiTable[name];
		notiGrp.scPairs.Remove(sender);
		// An empty group is dropped, so _notiTable only holds names that still have observers.
		if (notiGrp.scPairs.Count == 0) {
			_notiTable.Remove(name);
		}
    }

	/// <summary>
	/// Removes the observer of the sender group. This means the notification will not notify all of the name for the sender anymore.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	public void removeObserver(object sender) {
		// Entries are removed only from each group and never from _notiTable, which keeps the Keys
		// enumeration valid. Groups left empty stay in the table.
		foreach (string name in _notiTable.Keys) {
			NotificationGroup notiGrp = _notiTable[name];
			notiGrp.scPairs.Remove(sender);
		}
	}
}
