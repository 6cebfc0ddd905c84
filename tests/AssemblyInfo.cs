// Turns off parallel test runs, since the game keeps static state (singletons, PlayerPrefs, Random).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
