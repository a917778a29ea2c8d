using Xunit;

// Tests drive the engine stand-in's static state (objects, time, PlayerPrefs folder): they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
