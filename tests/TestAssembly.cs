using Xunit;

// The tests share one engine (the player loop, the scenes, the project context): one runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
