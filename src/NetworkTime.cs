using System;
using System.Timers;
using UnityEngine;
using System.Collections;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// Network time.
/// UDP套接字网络请求的时间是不准确的、有误差的，应该通过TCP请求的方式来获取精确时间。
/// UDP的请求方式在发出请求端，local时间会分别记录开始和发送的时间，就会有时间的误差。
/// 
/// </summary>
public class NetworkTime : MonoBehaviour 
{
	public static NetworkTime	current		= null;
	
	public static DateTime		Now;
	
	public string				timeStr;
	public DateTime				lastPauseDate;
	public DateTime				lastUpdateDate;
	
	private IEnumerator			timeTask;
	private System.Timers.Timer	_timer;

	public NetworkTime() {
	}
	
	//	Awake
	protected
	void	Awake() {
		current						= this;
	}
	
	// Use this for initialization
	void Start () {
		startTimeTask();
		lastPauseDate = Now;
		lastUpdateDate = Now;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	protected
	void OnDestroy()
	{
		if (_timer != null) {
			_timer.Stop();
			_timer = null;
		}
	}
	
	// To be called whenever the Application Pauses (e.g. Home Button, etc)
	protected
	void OnApplicationPause(bool pause) 
	{
		Debug.Log("NetworkTime=> pause = " + pause);
		{
			if (pause) {
				stopTimeTask();
				lastPauseDate = Now;
			} else {
				startTimeTask();
				if((Now - lastPauseDate).TotalMinutes > 5)
				{
				}
			}
		}
	}
	
	// 开始计时器
	void startTimeTask() {
		Now = GetNetworkTime();
		
		if (_timer == null) {
			_timer = new System.Timers.Timer(1000);
			_timer.AutoReset = true;
			_timer.Elapsed += new ElapsedEventHandler(update_1s);
		}
		_timer.Start();
	}

	// 停止计时器
	void stopTimeTask() {
		if(_timer != null)
		{
			_timer.Stop();
		}
	}
	
	// 计时器事件
	void update_1s(object obj, System.Timers.ElapsedEventArgs e)
	{
		Now = Now.AddSeconds(1);
		timeStr = Now.ToString();
		
		if (Now.Day != lastUpdateDate.Day)
		{
			Debug.Log("A New Day Has Come");
			NotificationCenter.DefaultCenter().postNotification("refreshDailyData",null);
		}
		
		lastUpdateDate = Now;
	}
	
	// 获取因特网时间
	DateTime GetNetworkTime() {
		// NTP message size - 16 bytes of the digest (RFC 2030)
		var ntpData = new byte[48];
		
		// Setting the Leap Indicator, Version Number and Mode values
		ntpData[0] = 0x1B; // LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)
		try {
			const string ntpServer = "time1.aliyun.com";
			
			var addresses			= Dns.GetHostEntry(ntpServer).AddressList;

			var ipEndPoint = new IPEndPoint(addresses[0], 123);
			using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			
			socket.Connect(ipEndPoint);
			
			// Stops code hang if NTP is blocked
			socket.ReceiveTimeout = 3000;
			
			socket.Send(ntpData);
			socket.Receive(ntpData);
			socket.Close();
			
		}
		catch (Exception e) {
			Debug.LogError("NetworkTime=> Fail to fetch time, reason:" + e.Message);
			return System.DateTime.Now;
		}
		
		// Offset to get to the 'Transmit Timestamp' field (time at which the reply 
		// departed the server for the client, in 64-bit timestamp format." = 40
		// http://baike.sogou.com/v79411.htm?fromTitle=NTP%E6%97%B6%E9%97%B4%E6%88%B3
		
		// Get the seconds part
		ulong intPart = BitConverter.ToUInt32(ntpData, 40);
		
		// Get the seconds fraction
		ulong fractPart = BitConverter.ToUInt32(ntpData, 44);
		
		// Convert From big-endian to little-endian
		intPart		= SwapEndianness(intPart);
		fractPart	= SwapEndianness(fractPart);
		
		var milliseconds = intPart * 1000 + fractPart * 1000 / 0x100000000L;
		
		// **UTC** time
		var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);
		
		// Treat this date as **UTC** and find the offset to the local Timezone and then add or subtract as necessary to reach local timezone
		var localNetworkDateTime = networkDateTime.ToLocalTime();
		
		return localNetworkDateTime;
	}

	//	Converts an unsigned long from Big to little endian when necessary, and back again.
	private static uint SwapEndianness(ulong x)
	{
		return (uint) (((x & 0x000000ff) << 24) +
		               ((x & 0x0000ff00) << 8) +
		               ((x & 0x00ff0000) >> 8) +
		               ((x & 0xff000000) >> 24));
	}
}
