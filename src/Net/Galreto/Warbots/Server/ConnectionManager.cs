/*
 * Keeps at most one connection per ConnectionType, Game and Battle, on a Unity component and
 * creates them lazily from the default settings. Unity timers send a keep-alive on every
 * connection each 5 seconds and run each connection's task each 3 seconds, while FixedUpdate pumps
 * their events. The lost and new-server callbacks only set flags. FixedUpdate then disconnects and
 * drops both entries and hands off to Context.DisconnectionManager.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Server.Connection;
using UnityEngine;

namespace Net.Galreto.Warbots.Server
{
    public class ConnectionManager : MonoBehaviour
    {
        /// <summary>
        /// Set by ConnectionLostEvents and cleared in DeleteConnection, so removal runs in
        /// FixedUpdate after the foreach over _connections ends.
        /// </summary>
        private bool isDeleteConnection;
        private bool isReconnectionNewServer;
        private bool ShowDialogError;
        private string Error;

        public enum ConnectionType
        {
            Game,
            Battle,
        }

        private readonly Dictionary<ConnectionType, Connection.Connection> _connections =
            new Dictionary<ConnectionType, Connection.Connection>();

        public ConnectionManager()
        {
        }

        public void Start()
        {
            // Both timers start at once (delay 0) and find their targets by method name, so
            // renaming those private methods stops them without a compile error.
            InvokeRepeating("SendImAliveRequest", 0f, 5f);
            InvokeRepeating("ExecuteCustomTask", 0f, 3f);
        }

        private void ExecuteCustomTask()
        {
            foreach (Connection.Connection connection in _connections.Values)
            {
                connection.ExecuteTask();
            }
        }

        public Connection.Connection GetConnection(ConnectionType type)
        {
            // With no entry for the type, a new connection is built from
            // Context.DefaultConnectionSettings and registered.
            if (_connections.ContainsKey(type))
            {
                return _connections[type];
            }
            return CreateConnection(type);
        }

        public Connection.Connection CreateConnection(ConnectionType type, SmartFoxConnectionSettings settings)
        {
            var conn = new Connection.Connection(settings);
            conn.ConnectionLostEvents += new Connection.Connection.ConnectionLost(ConnectionLostEvents);
            conn.ReconnectiontonewServer += new Connection.Connection.ReconnectiontoNewServer(ReconnectionEvents);
            // Dictionary.Add throws if this type is already registered, so a second call for one
            // type fails where GetConnection would return the existing connection.
            _connections.Add(type, conn);

            return conn;
        }

        //Connection Lost
        public void ConnectionLostEvents(string error, bool showDialogError)
        {
            Debug.Log("Connection Lost!");
            isDeleteConnection = true;
            ShowDialogError = showDialogError;
            Error = error;
        }

        private void DeleteConnection()
        {
            RemoveConnection();
            isDeleteConnection = false;

            //Dispose the disconnection properly
            Context.DisconnectionManager.Disconnect(ShowDialogError, Error);
        }

        private void ReconnectionEvents()
        {
            Debug.Log("Reconnection to new Server!");
            isReconnectionNewServer = true;
        }

        private void ReconnectionNewServer()
        {
            RemoveConnection();
            Context.DisconnectionManager.ConnectionToNewServer();
            isReconnectionNewServer = false;
        }

        private void RemoveConnection()
        {
            // Disconnects every connection before dropping both keys. Removing a key that is
            // absent does nothing.
            OnApplicationQuit();
            _connections.Remove(ConnectionType.Battle);
            _connections.Remove(ConnectionType.Game);
        }

        public Connection.Connection CreateConnection(ConnectionType connType)
		{
			Debug.Log( "connection := " + Context.DefaultConnectionSettings.Host + " port := " + Context.DefaultConnectionSettings.Port );
            return CreateConnection(connType, Context.DefaultConnectionSettings);
        }

        private void SendImAliveRequest()
        {
            foreach (Connection.Connection connection in _connections.Values)
            {
                connection.SendImAliveRequest();
            }
        }

        public void FixedUpdate()
        {
            foreach (Connection.Connection connection in _connections.Values)
            {
                connection.ProcessEvents();
            }
            // If both flags are set in one step, both handlers run. The second RemoveConnection
            // then finds an empty dictionary.
            if (isDeleteConnection)
            {
                DeleteConnection();
            }
            if (isReconnectionNewServer)
            {
                ReconnectionNewServer();
            }
        }

        public void OnApplicationQuit()
        {
            foreach (Connection.Connection connection in _connections.Values)
            {
                connection.Disconnect();
            }
        }

        public void KillConnection(ConnectionType type)
        {
            if (_connections.ContainsKey(type))
            {
                // Unlike GetConnection, this never creates a connection and throws for an
                // unregistered type.
                _connections[type].KillConnection();
            }
            else
            {
                throw new Exception(string.Format("Connection for type '{0}' not exists!", type));
            }
        }
    }
}
