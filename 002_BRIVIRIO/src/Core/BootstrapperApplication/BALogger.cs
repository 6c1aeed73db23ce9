/*
 * Adapts the ILogger<LogLevel> interface to the Burn engine's log. A single lazily created
 * instance receives the engine through Init, and each Log call translates the level and forwards
 * the message to that engine. Init must run before any Log call, since Log dereferences the stored
 * engine.
 */
using CommonUtils.OsDebugLog;
using System;

namespace BRIVIRIO.Core.BootstrapperApplication
{
    public class BALogger : ILogger<LogLevel>
    {
        /// <summary>
        /// Lazy's default thread-safe mode creates exactly one instance, on the first read of
        /// Instance.
        /// </summary>
        private static readonly Lazy<BALogger> _lazyInstance = new Lazy<BALogger>(() => new BALogger());
        private WixToolset.BootstrapperApplicationApi.IEngine _engine;

        private BALogger()
        {
            
        }
        
        public static BALogger Instance => _lazyInstance.Value;

        /// <summary>
        /// Stored only; Log in this class forwards every message without consulting it.
        /// </summary>
        public LogLevel Level { get; set; }

        public void Init(WixToolset.BootstrapperApplicationApi.IEngine engine)
        {
            // A later Init call replaces the engine for all subsequent messages.
            _engine = engine;
        }

        public void Log(LogLevel level, string msg)
        {
            var burnLogLevel = this.ConvertToEngineLogLevel(level);
            _engine.Log(burnLogLevel, msg);
        }

        public void Log(LogLevel level, Exception ex)
        {
            // Exception.ToString includes the type, message, stack trace and inner exceptions.
            Log(level, ex.ToString());
        }

        /// <summary>
        /// DEBUG and VERBOSE both map to Verbose, and TRACE maps to the engine's None level. Any
        /// level not listed throws ArgumentException, so Log fails for it.
        /// </summary>
        private WixToolset.BootstrapperApplicationApi.LogLevel ConvertToEngineLogLevel(LogLevel osDebugLogLevel)
        {
            switch(osDebugLogLevel)
            {
                case LogLevel.TRACE:
                    return WixToolset.BootstrapperApplicationApi.LogLevel.None;
                case LogLevel.INFO:
                    return WixToolset.BootstrapperApplicationApi.LogLevel.Standard;
                case LogLevel.DEBUG:
                case LogLevel.VERBOSE:
                    return WixToolset.BootstrapperApplicationApi.LogLevel.Verbose;
                case LogLevel.ERROR:
                case LogLevel.FATAL:
                    return WixToolset.BootstrapperApplicationApi.LogLevel.Error;
                default:
                    throw new ArgumentException($"Invalid log level: {osDebugLogLevel}");
            }
        }
    }
}
