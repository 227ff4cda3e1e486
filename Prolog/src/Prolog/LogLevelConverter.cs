/*
 * Maps each of the six Galsanor log levels one-to-one onto the NLog level of the same name.
 */
using System;
using NLog;

namespace Prolog
{
    public static class LogLevelConverter
    {
        public static LogLevel Convert(Galsanor.LogLevel cl)
        {
            switch (cl) {
                case Galsanor.LogLevel.Trace: return LogLevel.Trace;
                case Galsanor.LogLevel.Debug: return LogLevel.Debug;
                case Galsanor.LogLevel.Info: return LogLevel.Info;
                case Galsanor.LogLevel.Warn: return LogLevel.Warn;
                case Galsanor.LogLevel.Error: return LogLevel.Error;
                case Galsanor.LogLevel.Fatal: return LogLevel.Fatal;
                // Any other value, such as an undefined integer cast to the enum, throws
                // ArgumentException instead of falling back to a default level.
                default: throw new ArgumentException("unknown Galsanor.Comms.LogLevel");
            }
        }
    }
}
