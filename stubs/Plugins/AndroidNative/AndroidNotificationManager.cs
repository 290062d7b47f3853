// Stand-in for the Android native plug-in (local notifications): AndroidNotificationManager.
// Scheduled notifications are kept in a list and logged, nothing more: none is ever shown.
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
	sealed class LocalNotification
	{
		public int id;
		public string title;
		public string message;
		public int seconds;
	}

	List<LocalNotification> m_scheduled = new List<LocalNotification>();

	// A notification with the same id replaces the one scheduled before, as on Android.
	public void ScheduleLocalNotification(int id, string title, string message, int seconds)
	{
		m_scheduled.RemoveAll(delegate(LocalNotification n) { return n.id == id; });
		LocalNotification ln = new LocalNotification();
		ln.id = id;
		ln.title = title;
		ln.message = message;
		ln.seconds = seconds;
		m_scheduled.Add(ln);
		Debug.Log("AndroidNotificationManager: scheduled " + id + " in " + seconds + " s: " + title + " / " + message);
	}

	public void CancelLocalNotification(int id)
	{
		m_scheduled.RemoveAll(delegate(LocalNotification n) { return n.id == id; });
		Debug.Log("AndroidNotificationManager: cancelled " + id);
	}

	public void CancelAllLocalNotifications()
	{
		m_scheduled.Clear();
		Debug.Log("AndroidNotificationManager: cancelled all");
	}
}
