/*
 * Runs a delegate so that any exception becomes a result tuple instead of propagating, and can
 * repeat it up to a given number of attempts. Each RetryInvoke overload calls TryInvoke once per
 * attempt and passes the 1-based attempt number to the delegate. It can await a delay between
 * attempts. It returns the first success or the result of the last failure.
 */
using System;
using System.Threading.Tasks;

namespace Landalin.Calberix.GreenUp.Helpers
{
    /// <summary>
    /// Permet de faire des retry avec une action.
    /// </summary>
    public static class DelegateHelper
    {
        public static async Task<Tuple<bool, Exception>> RetryInvoke(Action<byte> action, byte triesCount, TimeSpan? timeToWaitBetweenTries)
        {
            byte tryNumber = 1;
            Tuple<bool, Exception> result = DelegateHelper.TryInvoke(() => action(tryNumber));

            // The post-increment compares the old value before raising it. With triesCount 3,
            // attempts 1, 2 and 3 run, and a triesCount of 0 or 1 still runs exactly one attempt.
            while ((result.Item1 == false) && (tryNumber++ < triesCount))
            {
                if (timeToWaitBetweenTries.HasValue)
                    await Task.Delay(timeToWaitBetweenTries.Value);

                // The lambda captures tryNumber itself, so each attempt receives the number just
                // incremented in the loop condition.
                result = DelegateHelper.TryInvoke(() => action(tryNumber));
            }

            return result;
        }

        public static async Task<Tuple<bool, TResult, Exception>> RetryInvoke<TResult>(Func<byte, TResult> func, byte triesCount, TimeSpan? timeToWaitBetweenTries)
        {
            byte tryNumber = 1;
            Tuple<bool, TResult, Exception> result = DelegateHelper.TryInvoke<TResult>(() => func(tryNumber));

            // Attempts are counted as in the Action overload. After the last failure, Item2 holds
            // default(TResult) and Item3 holds that failure's exception.
            while ((result.Item1 == false) && (tryNumber++ < triesCount))
            {
                if (timeToWaitBetweenTries.HasValue)
                    await Task.Delay(timeToWaitBetweenTries.Value);

                result = DelegateHelper.TryInvoke<TResult>(() => func(tryNumber));
            }

            return result;
        }

        public static Tuple<bool, Exception> TryInvoke(Action action)
        {
            try
            {
                action.Invoke();
                // Item2 is null on success, so callers should test Item1 rather than the
                // exception.
                return Tuple.Create(true, (Exception)null);
            }
            catch (Exception ex)
            {
                return Tuple.Create(false, ex);
            }
        }

        public static Tuple<bool, TResult, Exception> TryInvoke<TResult>(Func<TResult> func)
        {
            try
            {
                TResult returnValue = func.Invoke();
                return Tuple.Create(true, returnValue, (Exception)null);
            }
            catch (Exception ex)
            {
                return Tuple.Create(false, default(TResult), ex);
            }
        }
    }
}
