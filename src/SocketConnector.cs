/*
 * Sends one JSON request at a time over TCP and passes the reply string to a callback. Send
 * rejects overlapping requests, connects or reuses an open socket, and frames the message with a
 * 4-byte big-endian length. A coroutine then polls every 0.1 s, first reading the reply length,
 * then appending available bytes until the buffer reaches that length. Failures and timeouts reach
 * the callback as the public result strings rather than as exceptions. Init has to run before Send
 * so the server config is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;


public class SocketConnector : MonoBehaviour
{
    /// <summary>
    /// In seconds; used both for connecting and for waiting on a reply.
    /// </summary>
    private const float TIMEOUT = 15;
    private const int PORT = 10000;

	/// <summary>
	/// Sentinel strings passed to callbacks instead of a reply; callers compare replies against
	/// them.
	/// </summary>
	public const string TIMEOUT_RESULT = "timeout";
	public const string NO_CONNECTION_RESULT = "no connection";
    public const string ANOTHER_REQUEST = "anoter request";

    private string Host
	{
		get 
		{
            // The host comes from the loaded config's server type, and any unlisted type falls
            // back to the release host.
            switch (_serverConfig.ServerType)
            {
                case ServerType.Release:
                    return "release.game-server.example";

                case ServerType.Test:
                    return "test.game-server.example";

                case ServerType.Dev:
                    return "dev.game-server.example";

                default:
                    return "release.game-server.example";
            }
		}
    }

    private Socket _socket;

    private Action<string> _callback;

    private float _timer;

    /// <summary>
    /// While _newPacket is true, the next bytes read are the 4-byte length header; _packetLength
    /// holds that header's value.
    /// </summary>
    private bool _newPacket;
	private uint _packetLength;

	private byte[] _buffer;

    private bool _requestStarted;

    private IAsyncResult _connectResult;

    private IPEndPoint _ipEndPoint;

    private ServerConfig _serverConfig;

    private Coroutine _recieveAsyncCoroutine;

    public void Init()
    {
        _serverConfig = Resources.Load("ServerConfig", typeof(ServerConfig)) as ServerConfig;
        _newPacket = true;
    }


    public void Send(string jsonMessage, Action<string> callback)
    {
        // An overlapping request gets ANOTHER_REQUEST at once, and the request already in flight
        // is left alone.
        if(_requestStarted)
        {
            callback(ANOTHER_REQUEST);
            return;
        }

        _requestStarted = true;
        Connect(
            (connected) =>
    {
        if (connected)
        {
            byte[] message = PrepareMessage(jsonMessage);

            try
            {
                _socket.Send(message);
                // The callback is stored only after a successful send, because the receive loop
                // delivers the reply through FireCallback and _callback. The buffer is emptied for
                // the new reply.
                _callback = callback;
                        _buffer = new byte[0];

                        // Any earlier receive loop is stopped, so only one coroutine polls the
                        // socket.
                        if (_recieveAsyncCoroutine != null)
                        {
                            StopCoroutine(_recieveAsyncCoroutine);
                        }
                        _recieveAsyncCoroutine = StartCoroutine(RecieveAsync());

                        _requestStarted = true;
            }
            catch (Exception ex)
            {
                CloseConnection();
                Debug.LogException(ex);
                        _requestStarted = false;
                        callback(NO_CONNECTION_RESULT);
            }
        }
        else
        {
                    _requestStarted = false;
                    callback(NO_CONNECTION_RESULT);
                }
            });
    }

    private void Connect(Action<bool> callback)
    {
        // A connected socket is reused, and the callback then runs synchronously.
        if (_socket != null && _socket.Connected)
        {
            callback(true);
            return;
        }

        try
        {
            // Only the first resolved address is used.
            IPAddress[] address = Dns.GetHostEntry(Host).AddressList;
            _ipEndPoint = new IPEndPoint(address[0], PORT);
            _socket = new Socket(_ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

            // The connect does not block; WaitConnect checks its result once per frame.
            _connectResult = _socket.BeginConnect(_ipEndPoint, null, null);

            StartCoroutine(WaitConnect(callback));
        }
        catch(Exception e)
        {
            Debug.LogException(e);

            CloseConnection();
            callback(false);
        }
    }


    /// <summary>
    /// Checks once per frame. When the connect completes, it ends the connect if the socket is
    /// connected and reports whether it is. After TIMEOUT seconds of frame time without completion,
    /// it reports false.
    /// </summary>
    private IEnumerator WaitConnect(Action<bool> callback)
    {
        float timer = 0;
        while(true)
        {
            if (_connectResult.IsCompleted)
            {
                if (_socket.Connected)
                {
                    _socket.EndConnect(_connectResult);
                    //в некоторых случаях это выполнялось когда сокет был выключен и явно вылетало. зачем?
                    // вылетало когда закрыли игру а потом пришло соединение, 
                    //решил сразу кидать в if connected, так как гарантирован эндконнект 
                }

                if (_socket.Connected)
                {
                    callback(true);
                }
                else
                {
                    callback(false);
                }


                break;
            }
            if(timer < TIMEOUT)
            {
                timer += Time.deltaTime;
            }
            else
            {
                if(_socket.Connected)
                {
                    _socket.EndConnect(_connectResult);
                }

                callback(false);
                break;
            }

            yield return null;
        }
    }


    public void CloseConnection()
	{
        Debug.Log("closing socket");
        try
        {
            if (_socket != null)
            {
                _socket.Close();
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return;
        }
    }



	/// <summary>
	/// Frames the body as a 4-byte length followed by UTF-8 bytes. For example, "{}" is 2 bytes, so
	/// the frame on a little-endian machine is 00 00 00 02 followed by the two body bytes.
	/// </summary>
	private byte[] PrepareMessage(string message)
	{
		byte[] dataToSend = Encoding.UTF8.GetBytes(message);

		byte[] buffer = new byte[dataToSend.Length + 4];

		uint packetSize = (uint)dataToSend.Length;
		byte[] packetSizeMessageBytes = System.BitConverter.GetBytes(packetSize);
		SwapBytes(packetSizeMessageBytes);

		for(int i = 0; i < packetSizeMessageBytes.Length; i++)
		{
			buffer[i] = packetSizeMessageBytes[i];
		}

		for(int i = packetSizeMessageBytes.Length; i < buffer.Length; i++)
		{
			buffer[i] = dataToSend[i - packetSizeMessageBytes.Length];
		}

		return buffer;
	}


	/// <summary>
	/// Reverses four bytes in place, turning BitConverter's little-endian order into big-endian and
	/// back on little-endian machines.
	/// </summary>
	private void SwapBytes(byte[] bytes)
	{
		byte temp = bytes[0];
		bytes[0] = bytes[3];
        bytes[3] = temp;

        temp = bytes[1];
        bytes[1] = bytes[2];
        bytes[2] = temp;
	}

	/// <summary>
	/// The in-flight flag is cleared before the callback, so the callback can start a new Send.
	/// </summary>
	private void FireCallback(string result)
	{
		_requestStarted = false;

		if(_callback != null)
 		{
 			_callback(result);
 		}
	}


	/// <summary>
	/// Each 0.1 s tick handles either the length header or one chunk of data, never both, so a
	/// reply takes at least two ticks after data arrives. The timer grows by 0.1 per tick, giving
	/// about 150 ticks before a timeout.
	/// </summary>
	private IEnumerator RecieveAsync()
	{
		bool packetEnd = false;
		while(true)
		{
			yield return new WaitForSeconds(0.1f);
			try
			{
				// An exception closes the socket, but the loop keeps running until the timeout
				// reports the failure.
				if(_socket.Connected && _socket.Available > 0)
				{
					if(_newPacket)
					{				
						_packetLength = ReadPacketLength();
						_newPacket = false;
					}
					else if(_buffer.Length < _packetLength)
					{
						ReadSocket();
						if(_buffer.Length >= _packetLength)
						{
							packetEnd = true;
						}
					}
				}
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);
				CloseConnection();
			}

			if(packetEnd)
			{
				// Resets the header state and the timer for the next reply, then decodes the whole
				// buffer as UTF-8.
				_newPacket = true;
				_timer = 0;
				string result = Encoding.UTF8.GetString(_buffer);
				FireCallback(result);
				break;
			}


			_timer += 0.1f;

			if(_timer > TIMEOUT)
			{
				_timer = 0;
				_newPacket = true;
				CloseConnection();
				FireCallback(TIMEOUT_RESULT);
				break;
			}
		}
	}


	private void ReadSocket()
	{
		if(_socket.Available > 0 && _socket.Connected)
		{
			try
			{
				// Receives every byte currently available and appends it to the reply buffer.
				byte[] tempBuffer = new byte[_socket.Available];
				_socket.Receive(tempBuffer);
				AppendToBuffer(tempBuffer);
			}
			catch(Exception ex)
			{
				CloseConnection();
				Debug.LogException(ex);
			}
		}
	}




	/// <summary>
	/// Reads the header as big-endian. It returns 0 when no data is available or when the read
	/// fails.
	/// </summary>
	private uint ReadPacketLength()
	{
		byte[] bytes = new byte[4];
		if(_socket.Available > 0 && _socket.Connected)
		{
			try
			{
				_socket.Receive(bytes, bytes.Length, 0);
				SwapBytes(bytes);
				uint value = BitConverter.ToUInt32(bytes, 0);
				return value;
			}
			catch(Exception ex)
			{
				CloseConnection();
				Debug.LogException(ex);
			}

			return 0;
		}

		return 0;
	}

	private void AppendToBuffer(byte[] bytes)
	{
		// Allocates a new array of the combined length: a 10-byte buffer plus 6 new bytes becomes
		// 16 bytes.
		byte[] tempBuffer = new byte[_buffer.Length + bytes.Length];
		Buffer.BlockCopy(_buffer, 0, tempBuffer, 0, _buffer.Length);
		Buffer.BlockCopy(bytes, 0, tempBuffer, _buffer.Length, bytes.Length);
		_buffer = tempBuffer;
	}
}
