// Engine tests share the engine's static state, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
