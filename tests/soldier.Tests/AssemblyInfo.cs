// The library numbers events through static counters (FF7EventObject), so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
