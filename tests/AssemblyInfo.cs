using Xunit;

// the engine stand-in's world is global: tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]
