using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MapTests
{
    [Fact]
    public void EveryStageIsLinkedFromThePreviousColumn()
    {
        for (int seed = 0; seed < 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            Host.Load("Game");
            Encounter[,] encounters = EncounterManager.Instance.encounters;
            for (int i = 0; i + 1 < encounters.GetLength(0); i++)
            {
                foreach (Encounter next in encounters.Cast<Encounter>().Where(e => e != null && e.stageX == i + 1))
                {
                    Assert.Contains(encounters.Cast<Encounter>(), e => e != null && e.stageX == i && e.connectedEncounters.Contains(next));
                }
            }
        }
    }
}
