// The tests share SpaceHogs' one game and its graphics device, which are not for many threads at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
