/*
 * Fetches the current time from an NTP server over UDP inside a Unity coroutine and reports it as
 * local time through OnCheckFinished. CheckTimeRemote runs connect, send and receive in order on
 * one socket. After each step it yields to WaitSocketOperation, which polls the fields that the
 * OperationCompleted callback writes. Those fields are reset at the start of each check, so one
 * instance should not run two checks at once. Results go out only through the event: Success with
 * the server time, or InternetDisabled, Failed or Timeout with DateTime.Now.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using UnityEngine;

public class RemoteTimeChecker
{
	private const string NTP_SERVER = "pool.ntp.org";
	
	/// <summary>
	/// WaitSocketOperation adds 0.3 per poll, so each step may wait about fifty polls, roughly 15
	/// seconds, before timing out.
	/// </summary>
	private float TIMEOUT = 15f;

	private bool _isTimeout;

	private SocketAsyncOperation _completedOperation;

	private SocketError _socketError;
	
	public event Action<RemoteTimeCheckResult, DateTime> OnCheckFinished;

	public IEnumerator CheckTimeRemote(MonoBehaviour coroutineStarter)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			FireOnCheckFinishedEvent(RemoteTimeCheckResult.InternetDisabled, DateTime.Now);

			yield break;
		}
		
		// Reset before each check so that a completion or error left from an earlier run is not
		// mistaken for this one.
		_completedOperation = SocketAsyncOperation.None;

		_isTimeout = false;

		_socketError = SocketError.Success;
		
		// The same 48-byte buffer is sent as the request and then overwritten by the reply.
		byte[] ntpData = new byte[48];
		
		ntpData[0] = 0x23;
		
		Socket socket = null;
		
		try
		{
			// Dns.GetHostEntry blocks the calling frame until resolution finishes. An IPv4 address
			// is preferred, with a fallback to the first address of any family.
			var addresses = Dns.GetHostEntry(NTP_SERVER).AddressList;
			
			IPEndPoint ipEndPoint = null;
			
			foreach (IPAddress ip in addresses)
			{
				if (ip.AddressFamily == AddressFamily.InterNetwork)
				{
					ipEndPoint = new IPEndPoint(ip, 123);
					
					break;
				}
			}
			
			if (ipEndPoint == null)
			{
				// An empty address list throws here, and the catch reports that as Failed.
				ipEndPoint = new IPEndPoint(addresses[0], 123);
			}
			
			// Connecting a UDP socket only fixes the default remote endpoint; no packet is
			// exchanged.
			socket = new Socket(ipEndPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
			
			SocketAsyncEventArgs connectArgs = new SocketAsyncEventArgs();
			
			connectArgs.RemoteEndPoint = ipEndPoint;
			
			connectArgs.Completed += OperationCompleted;
			
			// ConnectAsync returns false when it finishes synchronously, and then Completed is not
			// raised, so the handler is called directly; the same pattern repeats for send and
			// receive.
			if (!socket.ConnectAsync(connectArgs))
			{
				OperationCompleted(null, connectArgs);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			
			FireOnCheckFinishedEvent(RemoteTimeCheckResult.Failed, DateTime.Now);

			if (socket != null && socket.Connected)
			{
				socket.Close();
			}
			
			yield break;
		}

		yield return coroutineStarter.StartCoroutine(WaitSocketOperation(SocketAsyncOperation.Connect));

		// This is checked before _isTimeout, so a connect that timed out without connecting
		// reports Failed, not Timeout.
		if (!socket.Connected)
		{
			FireOnCheckFinishedEvent(RemoteTimeCheckResult.Failed, DateTime.Now);

			yield break;
		}

		if (_isTimeout)
		{
			FireOnCheckFinishedEvent(RemoteTimeCheckResult.Timeout, DateTime.Now);

			if (socket.Connected)
			{
				socket.Close();
			}

			yield break;
		}

		try
		{
			SocketAsyncEventArgs sendArgs = new SocketAsyncEventArgs();

			sendArgs.Completed += OperationCompleted;

			sendArgs.SetBuffer(ntpData, 0, ntpData.Length);

			if (!socket.SendAsync(sendArgs))
			{
				OperationCompleted(null, sendArgs);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			
			FireOnCheckFinishedEvent(RemoteTimeCheckResult.Failed, DateTime.Now);

			socket.Close();

			yield break;
		}

		yield return coroutineStarter.StartCoroutine(WaitSocketOperation(SocketAsyncOperation.Send));

		if (_isTimeout)
		{
			FireOnCheckFinishedEvent(RemoteTimeCheckResult.Timeout, DateTime.Now);

			socket.Close();
			
			yield break;
		}

		if (_socketError != SocketError.Success)
		{
			FireOnCheckFinishedEvent(RemoteTimeCheckResult.Failed, DateTime.Now);

			socket.Close();

			yield break;
		}

		try
		{
			SocketAsyncEventArgs recieveArgs = new SocketAsyncEventArgs();

			recieveArgs.Completed += OperationCompleted;

			recieveArgs.SetBuffer(ntpData, 0, ntpData.Length);

			if (!socket.ReceiveAsync(recieveArgs))
			{
				OperationCompleted(null, recieveArgs);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);

			socket.Close();
			
			FireOnCheckFinishedEvent(RemoteTimeCheckResult.Failed, DateTime.Now);

			yield break;
		}

		yield return coroutineStarter.StartCoroutine(WaitSocketOperation(SocketAsyncOperation.Receive));

		if (_isTimeout)
		{
			FireOnCheckFinishedEvent(RemoteTimeCheckResult.Timeout, DateTime.Now);

			socket.Close();

			yield break;
		}

		if (_socketError != SocketError.Success)
		{
			FireOnCheckFinishedEvent(RemoteTimeCheckResult.Failed, DateTime.Now);

			socket.Close();

			yield break;
		}

		socket.Close();
		
		// Bytes 40 to 47 hold the reply's transmit timestamp in big-endian order: whole seconds
		// since 1900, then a 32-bit binary fraction of a second.
		ulong intPart = (ulong) ntpData[40] << 24 | (ulong) ntpData[41] << 16 | (ulong) ntpData[42] << 8 | (ulong) ntpData[43];

		ulong fractPart = (ulong) ntpData[44] << 24 | (ulong) ntpData[45] << 16 | (ulong) ntpData[46] << 8 | (ulong) ntpData[47];

		// The fraction is scaled by 1000 / 2^32 to get milliseconds; for example, fractPart
		// 0x80000000 gives 2147483648 * 1000 / 4294967296 = 500 ms. intPart * 1000 stays below
		// about 4.3e12, well within ulong.
		ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

		// NTP counts from the start of 1900 UTC; the time is handed on as local time, as the
		// failures' DateTime.Now is.
		DateTime networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long) milliseconds).ToLocalTime();
		
		FireOnCheckFinishedEvent(RemoteTimeCheckResult.Success, networkDateTime);
	}

	/// <summary>
	/// Records which socket operation finished, and the first error. WaitSocketOperation polls
	/// the operation.
	/// </summary>
	private void OperationCompleted(object sender, SocketAsyncEventArgs e)
	{
		// Only the first error is kept, so a later successful step cannot hide it.
		if (_socketError == SocketError.Success)
		{
			_socketError = e.SocketError;
		}
		// When an operation completes asynchronously, this runs on a socket I/O thread while the
		// coroutine reads these fields on the Unity main thread.
		_completedOperation = e.LastOperation;
	}

	/// <summary>
	/// Polls every 0.3 s until the completion callback records the awaited operation. Once the
	/// waits add up to TIMEOUT it sets _isTimeout instead.
	/// </summary>
	private IEnumerator WaitSocketOperation(SocketAsyncOperation operation)
	{
		float timer = 0f;
		
		while (true)
		{
			
			if (_completedOperation == operation)
			{
				yield break;
			}
			else
			{
				// The timer counts requested waits, not elapsed time, so frame stalls make the
				// real timeout longer.
				if (timer < TIMEOUT)
				{
					timer += .3f;
				}
				else
				{
					_isTimeout = true;

					yield break;
				}

				yield return new WaitForSeconds(.3f);
			}
		}
	}

	private void FireOnCheckFinishedEvent(RemoteTimeCheckResult result, DateTime time)
	{
		// With no subscriber, the result is dropped.
		if (OnCheckFinished != null)
		{
			OnCheckFinished(result, time);
		}
	}
}
