/*
 * Exercises RootController's loading bar with the owner names A, B and C. The file also holds
 * RulesTestEnvironment, which every test class uses to redirect persistent data to a temporary
 * folder and to reach internal types, singletons and methods through reflection.
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shared loading bar: one download owns it at a time, and a full bar is released.
    /// </summary>
    [Collection("Engine")]
    public class LoadingBarRulesTests
    {
        /// <summary>
        /// Each test gets a fresh root whose bar is an Image on the same object, destroyed in
        /// finally.
        /// </summary>
        private static void WithRoot(System.Action<RootController, Image> test)
        {
            var go = new GameObject("Root");
            try
            {
                var root = go.AddComponent<RootController>();
                root.LoadingBar = go.AddComponent<Image>();
                test(root, root.LoadingBar);
            }
            finally
            {
                Object.DestroyImmediate(go);
            }
        }

        [Fact]
        public void OnlyTheOwnerMovesTheBarAndALargerTotalTakesItOver()
        {
            WithRoot((root, bar) =>
            {
                // Worked case: A at 30 of 120 gives 0.25. B at 40 of 50 is ignored because 50 is
                // not larger than A's 120. B at 100 of 200 takes the bar over with 0.5, and A's
                // later 90 of 120 no longer moves it.
                root.SetLoadingBarValue(30, 120, "A");
                root.UpdateLoadingFillValue();
                Assert.Equal(0.25f, bar.fillAmount, 3);

                root.SetLoadingBarValue(40, 50, "B");
                root.UpdateLoadingFillValue();
                Assert.Equal(0.25f, bar.fillAmount, 3);

                root.SetLoadingBarValue(100, 200, "B");
                root.UpdateLoadingFillValue();
                Assert.Equal(0.5f, bar.fillAmount, 3);

                root.SetLoadingBarValue(90, 120, "A");
                root.UpdateLoadingFillValue();
                Assert.Equal(0.5f, bar.fillAmount, 3);
            });
        }

        [Fact]
        public void AFullBarIsEmptiedAndReleasedForTheNextDownload()
        {
            WithRoot((root, bar) =>
            {
                // 200 of 200 is full, so the bar returns to 0 and is released. C's 10 of 40 then
                // sets 0.25 even though 40 is smaller than A's 200.
                root.SetLoadingBarValue(200, 200, "A");
                root.UpdateLoadingFillValue();
                Assert.Equal(0f, bar.fillAmount);

                root.SetLoadingBarValue(10, 40, "C");
                root.UpdateLoadingFillValue();
                Assert.Equal(0.25f, bar.fillAmount, 3);
            });
        }
    }
}

namespace Tests
{
    /// <summary>
    /// Keeps the data that the code writes (configuration, request cache, languages) in a
    /// temporary folder instead of the user's profile, and reaches the program's internal classes.
    /// </summary>
    internal static class RulesTestEnvironment
    {
        /// <summary>
        /// Runs once when the test module loads. A variable that is already set is left alone;
        /// otherwise a new per-run folder under the temp path is used.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            if (string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
            {
                var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rules-tests-" + System.Guid.NewGuid().ToString("N"));
                System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", path);
            }
        }

        /// <summary>
        /// Looks types up in the assembly that holds RootController. Passing true throws on an
        /// unknown name instead of returning null.
        /// </summary>
        public static System.Type Internal(string fullName)
        {
            return typeof(RootController).Assembly.GetType(fullName, true);
        }

        /// <summary>ZappitiBusiness.Instance.</summary>
        public static object Business
        {
            get { return Internal("Assets.Scripts.Business.ZappitiBusiness").GetProperty("Instance").GetValue(null); }
        }

        public static Assets.Scripts.Business.Configuration Configuration
        {
            get { return (Assets.Scripts.Business.Configuration)Business.GetType().GetProperty("Configuration").GetValue(Business); }
        }

        /// <summary>Calls the public method that takes these arguments, on an instance or, given a type, a static one.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            // A Type target means a static call; otherwise the instance's own type is searched.
            // The first public method with the name, the same argument count and compatible
            // arguments is chosen, and a null argument matches any parameter.
            var type = target as System.Type ?? target.GetType();
            var info = System.Linq.Enumerable.First(type.GetMethods(), m => m.Name == method && m.GetParameters().Length == args.Length
                && System.Linq.Enumerable.All(System.Linq.Enumerable.Zip(m.GetParameters(), args), p => p.Second == null || p.First.ParameterType.IsInstanceOfType(p.Second)));
            try
            {
                return info.Invoke(target is System.Type ? null : target, args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                // Rethrows the method's own exception with its stack trace, so tests see it rather
                // than TargetInvocationException. The plain throw after it is not reached.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
