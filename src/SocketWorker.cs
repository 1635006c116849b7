/*
 * Adds server authentication on top of SocketConnector. Sync sends the stored authentication
 * message as "player/sync" when already authorized, or as "authentication/start" otherwise, and a
 * bad sync reply closes the connection and retries by authenticating. GetFriendScore sends its
 * request; on a bad reply it authenticates with the message saved by the last Sync and resends
 * once, passing on whatever comes back. Sync has to have run before a failing GetFriendScore,
 * because that path reuses its message. Closing the connection also clears the authorized flag.
 */
using UnityEngine;
using System;

public class SocketWorker : MonoBehaviour
{

    public SocketConnector Connector;

    private Action<string> _getFriendScoreCallback;
    private string _getFriendScoreMessage;

    private AuthenticationMessage _prevAuthMessage;

    private Action<string> _syncCallback;

    private bool _isAuthorized;

    public void Init()
    {
        Connector.Init();
    }

    /// <summary>
    /// Получение флудов друзей
    /// </summary>
    public void GetFriendScore(string message, Action<string> callback)
    {
        _getFriendScoreMessage = message;
        _getFriendScoreCallback = callback;
        // The first attempt is sent whether or not the worker is authorized.
        Connector.Send(message, OnGetFriendScoreFirst);
    }

    private void OnGetFriendScoreFirst(string responce)
    {
        if(IsNormalMessage(responce))
        {
            if(_getFriendScoreCallback != null)
            {
                _getFriendScoreCallback(responce);
            }
        }
        else
        {
            // Closing clears _isAuthorized and the socket, so the next Send opens a fresh
            // connection.
            CloseConnection();
            _prevAuthMessage.method = "authentication/start";
            Connector.Send(_prevAuthMessage.ToJsonString(), OnScoreAuth);
        }

    }

    private void OnScoreAuth(string message)
    {
        if(IsNormalMessage(message))
        {
            _isAuthorized = true;
            // The reply to the second attempt is passed on unchecked, so there is at most one
            // retry.
            GetFriendScoreSecond(_getFriendScoreMessage);
        }
        else
        {
            if(_getFriendScoreCallback != null)
            {
                _getFriendScoreCallback(message);
            }
        }
    }

    private void GetFriendScoreSecond(string message)
    {
        Connector.Send(message, OnGetFreindScoreSecond);
    }

    private void OnGetFreindScoreSecond(string response)
    {
        if(_getFriendScoreCallback != null)
        {
            _getFriendScoreCallback(response);
        }
    }

    //данные пришли, но проверяем что ответ не пустой и не соединение отвалилось
    private bool IsNormalMessage(string message)
    {
        if (
           string.IsNullOrEmpty(message) ||
           message == SocketConnector.TIMEOUT_RESULT ||
           message == SocketConnector.NO_CONNECTION_RESULT ||
           message == SocketConnector.ANOTHER_REQUEST)
        {
            return false;
        }

        // After the sentinel checks, the reply is parsed, and a negative requestId or a false
        // success flag also counts as a failure.
        ServerDataModel.BaseResponce data = new ServerDataModel.BaseResponce();
        data.ReadFromJson(message);
        if (data.requestId < 0 || data.success == false)
        {
            return false;
        }

        return true;
    }



    // Сообщение аутентификации
    public void Sync(AuthenticationMessage message, Action<string> callback)
    {
        _syncCallback = callback;
        _prevAuthMessage = message;
        if(_isAuthorized)
        {
            // The method is set on the caller's object, which is also kept in _prevAuthMessage for
            // retries.
            message.method = "player/sync";
            Connector.Send(message.ToJsonString(), OnSync);
        }
        else
        {
            message.method = "authentication/start";
            Connector.Send(message.ToJsonString(), OnSyncAuth);
        }
    }

    private void OnSync(string responce)
    {
        if(IsNormalMessage(responce))
        {
            if(_syncCallback != null)
            {
                _syncCallback(responce);
            }
        }
        else
        {
            CloseConnection();
            _prevAuthMessage.method = "authentication/start";
            Connector.Send(_prevAuthMessage.ToJsonString(), OnSyncAuth);
        }
    }

    private void OnSyncAuth(string responce)
    {
        // Authorization is marked whatever the reply contains, and the reply goes straight to the
        // callback.
        _isAuthorized = true;
        if(_syncCallback != null)
        {
            _syncCallback(responce);
        }
    }

    public void CloseConnection()
    {
        Connector.CloseConnection();
        _isAuthorized = false;
    }
}
