// both stand-ins hold static state, so tests run one at a time
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
