using System;
using System.Threading.Tasks;

namespace ApplicationClasses {

    public static class UtilityMethod {

        // Method to perform retry logic for async operations
        public static async Task<bool> RetryAsync(Func<Task> action, int maxAttempts, TimeSpan delay) {
            int attempts = 0;
            while(attempts < maxAttempts) {
                try {
                    await action(); // Attempt to execute the passed async action
                    return true;
                } catch(Exception) {
                    attempts++;
                    if(attempts >= maxAttempts) {
                        return false;
                    }

                    await Task.Delay(delay); // Wait before retrying
                }
            }
            return false;
        }
    }
}
