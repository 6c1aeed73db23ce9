using CommonUtils.OsSystem.MutexWrapper;
using CommonUtils.OsSystem.ResetEventWrapper;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace CommonUtils.Tests
{
    public class WaitHandleWrapperTests
    {
        [Fact]
        public void ManualResetEvent_OpenUntilReset_ThenBlocksUntilSet()
        {
            var cancelEvent = new ManualResetEventWrapper(true);
            cancelEvent.WaitOne();
            cancelEvent.WaitOne();

            cancelEvent.Reset();
            Task waiter = Task.Run(() => cancelEvent.WaitOne());
            Assert.False(waiter.Wait(200));

            cancelEvent.Set();
            Assert.True(waiter.Wait(5000));
        }

        [Fact]
        public void AutoResetEvent_OneSetReleasesOneWait()
        {
            var rebootEvent = new AutoResetEventWrapper(initialState: false);
            rebootEvent.Set();
            rebootEvent.Set();
            rebootEvent.WaitOne();

            Task waiter = Task.Run(() => rebootEvent.WaitOne());
            Assert.False(waiter.Wait(200));

            rebootEvent.Set();
            Assert.True(waiter.Wait(5000));
        }

        private static T OnOwnThread<T>(Func<T> action)
        {
            T result = default;
            var thread = new Thread(() => result = action());
            thread.Start();
            thread.Join();
            return result;
        }

        [Fact]
        public void Mutex_HeldByOneWrapperUntilReleased_UnownedReleaseIsIgnored()
        {
            var provider = new MutexWrapperProvider();
            string name = "CommonUtilsTests_" + Guid.NewGuid().ToString("N");

            using (IMutexWrapper owner = provider.GetMutexWrapper(initialOwner: false, name: name))
            {
                Assert.True(owner.WaitOne(0));

                bool? otherAcquired = OnOwnThread(() =>
                {
                    using (IMutexWrapper other = provider.GetMutexWrapper(initialOwner: false, name: name))
                    {
                        bool? acquired = other.WaitOne(timeout: 100);
                        other.ReleaseMutex();
                        return acquired;
                    }
                });
                Assert.False(otherAcquired);

                owner.ReleaseMutex();
                owner.ReleaseMutex();

                Assert.True(OnOwnThread(() =>
                {
                    using (IMutexWrapper other = provider.GetMutexWrapper(initialOwner: false, name: name))
                    {
                        bool? acquired = other.WaitOne(0);
                        other.ReleaseMutex();
                        return acquired;
                    }
                }));
            }
        }
    }
}
