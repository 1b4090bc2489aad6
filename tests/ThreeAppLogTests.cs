/*
 * Routes log4net output from LogHelper's repository into an in-memory appender and checks levels,
 * exceptions, message text and LogHelper's OnLog event. The appender is static and set up once in
 * the static constructor, so events pile up across tests. Last therefore finds the newest event
 * containing a unique phrase instead of counting events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratelor.ThreeApp.Common;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Xunit;

namespace Tests
{
    /// <summary>part 006: LogHelper and LogOperate write through log4net (one class: log4net is global)</summary>
    public class ThreeAppLogTests
    {
        static readonly MemoryAppender Appender = new MemoryAppender();

        static ThreeAppLogTests()
        {
            // BasicConfigurator attaches the memory appender to the repository tied to LogHelper's
            // assembly.
            BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(LogHelper).Assembly), Appender);
        }

        static LoggingEvent Last(string text)
        {
            // Enumerable.Last throws when nothing matches, which fails the test.
            return Appender.GetEvents().Last(e => e.RenderedMessage.Contains(text));
        }

        [Fact]
        public void LogHelperWritesAndRaisesOnLog()
        {
            List<LogEventArgs> seen = new List<LogEventArgs>();
            OnLogEventHandler handler = (s, e) => seen.Add(e);
            LogHelper.OnLog += handler;
            try
            {
                InvalidOperationException ex = new InvalidOperationException("disk full");
                LogHelper.Error("save failed", ex);
                LogHelper.Warn("low memory");

                LoggingEvent error = Last("save failed");
                Assert.Equal(Level.Error, error.Level);
                Assert.Same(ex, error.ExceptionObject);
                Assert.Equal(Level.Warn, Last("low memory").Level);

                // The two events arrive in call order, error first. Warn passes no exception, so
                // its ex is null.
                Assert.Equal(2, seen.Count);
                Assert.Equal(LogType.Error, seen[0].type);
                Assert.Equal("save failed", seen[0].message);
                Assert.Same(ex, seen[0].ex);
                Assert.Equal(LogType.Warn, seen[1].type);
                Assert.Null(seen[1].ex);
            }
            finally
            {
                LogHelper.OnLog -= handler;
            }
            // After unsubscribing, this Info must not reach the list, so the count stays at 2.
            LogHelper.Info("after unsubscribe");
            Assert.Equal(2, seen.Count);
        }

        [Fact]
        public void FailingSubscriberDoesNotBreakLogging()
        {
            // A throwing handler must not escape from Debug, and the message must still reach
            // log4net.
            OnLogEventHandler bad = (s, e) => { throw new Exception("listener broke"); };
            LogHelper.OnLog += bad;
            try
            {
                LogHelper.Debug("still logged");
            }
            finally
            {
                LogHelper.OnLog -= bad;
            }
            Assert.Equal(Level.Debug, Last("still logged").Level);
        }

        [Fact]
        public void LogOperateWritesItsBlock()
        {
            LogOperate.Append(LogOperateType.Delete, LogOperateResult.Fail, "demo", "删除订单17");
            LoggingEvent e = Last("删除订单17");
            Assert.Equal(Level.Info, e.Level);
            // The message is a fixed block of labelled lines joined by CRLF, ending with the time,
            // which is not compared.
            Assert.StartsWith("操作消息:删除订单17\r\n操作类型:Delete\r\n操作结果:Fail\r\n操作员:demo\r\n操作时间：", e.RenderedMessage);

            // The two-argument Append leaves the type and result lines empty.
            LogOperate.Append("demo", "退出");
            Assert.StartsWith("操作消息:退出\r\n操作类型:\r\n操作结果:\r\n操作员:demo\r\n", Last("操作消息:退出").RenderedMessage);
        }
    }
}
