/*
 * Checks that Logger appends only messages at or above its Level, creates missing folders on the
 * first write, and writes an exception as a line holding the level tag and "Type: message".
 */
using System;
using System.IO;
using CommonUtils.OsDebugLog;
using Xunit;

namespace CommonUtils.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void Log_AppendsLinesAtOrAboveLevel_CreatingTheFolder()
        {
            var root = Path.Combine(Path.GetTempPath(), "logger-" + Guid.NewGuid().ToString("N"));
            // With Level Info, the Debug message is dropped and the Warning and Error messages are
            // kept, so exactly two lines are expected.
            var logger = new Logger { LogFilePath = Path.Combine(root, "sub", "a.log"), Level = LogLevel.Info };
            try
            {
                logger.Log(LogLevel.Debug, "dropped");
                logger.Log(LogLevel.Warning, "kept");
                logger.Log(LogLevel.Error, new InvalidOperationException("boom"));

                var lines = File.ReadAllLines(logger.LogFilePath);
                Assert.Equal(2, lines.Length);
                Assert.Contains("kept", lines[0]);
                Assert.Contains("[Error]", lines[1]);
                Assert.Contains("InvalidOperationException: boom", lines[1]);
            }
            finally
            {
                // The whole root is deleted, including the "sub" folder the logger created.
                Directory.Delete(root, true);
            }
        }
    }
}
