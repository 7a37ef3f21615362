using Xunit;

// The jobs share static state (Modify.CleanState, Stats, the registry), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
