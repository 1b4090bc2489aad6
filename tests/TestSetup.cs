using Xunit;

// The tests share one per-user user.ini, one news service stand-in and the WinForms state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
