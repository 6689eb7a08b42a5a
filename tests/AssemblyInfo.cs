using Xunit;

// The engine stand-in is one world shared by every test: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
