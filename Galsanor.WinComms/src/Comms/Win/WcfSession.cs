using System;
using System.Net.Sockets;
using Galsanor.Comms;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Radius.Messaging;
using Galsanor.Comms.Win;
using Galsanor.WinUtils;
using Radius;
using CallResult = Galsanor.Comms.Radius.Messaging.CallResult;

namespace Galsanor.Comms.Win {
    // сессия пользователя, используемая для обмена данными с конкретным клиентом
    // это класс обертывает прокси-объект, используемый WCF
    public class WcfSession : Galsanor.Comms.Radius.RadiusSession, IUserSessionCallback {
        System.Exception sessionOpenException = null;

        public IUserSession radiusWcfProxy { get; private set; }

        // конструктор
        public WcfSession(string address, int port, string username, string password, string clientDescription)
          : base(address, port, username, password, clientDescription) {
        }


        // открывает соединение с сервером
        public override void Open() {
            // Locking on connections keeps concurrent Open calls from creating more than one proxy
            // for this session.
            lock(connections) {
                if(sessionOpenException != null) {
                    // предыдущая попытка открыть сессию завершилась неудачно - пробрасываем исключение дальше без новых попыток соединения
                    throw sessionOpenException;
                }
                // Once the proxy exists, later Open calls return at once and reuse it.
                if(radiusWcfProxy == null) {
                    try {
                        bool loginSucceeded;
                        // This call also fills serverVersion through its out parameter.
                        radiusWcfProxy = global::Radius.Helper.OpenUserSession(this, srvHost, srvTcpPort, username, password, clientDescription, out serverVersion, out loginSucceeded);
                        // A refused login becomes an ECommException, which the catch below also
                        // caches.
                        if(!loginSucceeded) {
                            // Radius вернул ошибку - неправильный логин или пароль
                            throw new ECommException(ExcSeverity.Error, CommError.InvalidUserNameOrPassword, "ошибка подключения к серверу Radius: неправильное имя пользователя или пароль");
                        }
                    } catch(System.Exception excSessionOpen) {
                        // Caching the failure makes every later Open on this session rethrow the
                        // same exception without trying to connect again, so a failed session
                        // stays failed.
                        sessionOpenException = excSessionOpen; // чтобы последующие попытки открыть сессию не осуществлялись - сразу же возвращали этот результат
                        throw;
                    }
                }
            }
        }


        // закрывает сессию с сервером
        protected override void closeSession() {
            global::Radius.Helper.CloseUserSession(radiusWcfProxy);
        }


        #region IUserSessionCallback Members

        void IUserSessionCallback.OnTimeslot(string busId, TimeSpan period, bool busOwnerChanged) {
            // Any exception from the connection handler is swallowed, so it never leaves this
            // callback.
            try {
                RadiusConnection connection;
                // A notification for a bus with no open connection is dropped.
                if(connections.TryGetValue(busId, out connection)) {
                    connection.OnTimeslot(period, busOwnerChanged);
                }
            } catch(System.Exception) {
            }
        }

        void IUserSessionCallback.OnData(string busId, byte[] data) {
            // Any exception from the connection handler is swallowed, so it never leaves this
            // callback.
            try {
                RadiusConnection connection;
                if(connections.TryGetValue(busId, out connection)) {
                    connection.OnData(data);
                }
            } catch(System.Exception) {
            }
        }

        #endregion

        /// <summary>
        /// запрос на владение конкретной шиной (только для MultiBus адаптеров)
        /// </summary>
        /// <param name="busId">идентификатор шины для которой запрашивается владельность</param>
        /// <param name="queuePos">если вернулось значение = {@link #BUS_IN_QUEUE}, 
        /// то возвращает позицию в очереди.  Если данный параметр = -1, то  значение не определено</param>
        public override CallResult AcquireBus(string busId, out int queuePos) {
            global::Radius.CallResult cr = radiusWcfProxy.AcquireBus(busId, out queuePos);
            // A null reply from the server is passed on as null, so callers must check for it.
            if(cr == null) {
                return null;
            }
            // The server result is turned into its integer code alongside its message.
            return new CallResult(cr.result, cr.message);
        }

        /// <summary>
        /// освобождает владельца на шине
        /// </summary>
        /// <param name="busId">ID целевой шины адаптера</param>
        public override CallResult ReleaseBus(string busId) {
            // If the session was never opened, the proxy is null and null is returned.
            global::Radius.CallResult cr = radiusWcfProxy?.ReleaseBus(busId);
            if(cr == null) {
                return null;
            }
            return new CallResult(cr.result, cr.message);
        }

        /// <summary>
        /// производит отправку данных
        /// </summary>
        public override CallResult Send(string busId, byte[] data) {
            global::Radius.CallResult cr = radiusWcfProxy.Send(busId, data);
            if(cr == null) {
                return null;
            }
            return new CallResult(cr.result, cr.message);
        }

        /// <summary>
        /// проверяет вызовом CRadius.IsBusConnected состояние сетевого (транспортного) соединения с Radius-сервером
        /// необходимо вызывать раз в <USER_CONNECTED_TIMER_PERIOD>
        /// </summary>
        /// <param name="busId">ID целевой шины адаптера</param>
        /// <param name="isConnected">если вернулось значение == RADIUS_RESULT_OK, 
        /// то флаг isConnected содержит признак состояни сетевого соединения: isConnected = {TRUE|FALSE}.  Если произошла ошибкаisConnected не определено</param>
        public override CallResult IsBusConnected(string busId, out bool isConnected) {
            global::Radius.CallResult cr = radiusWcfProxy.IsBusConnected(busId, out isConnected);
            if(cr == null) {
                return null;
            }
            return new CallResult(cr.result, cr.message);
        }
    }
}
