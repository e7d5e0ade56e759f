/*
 * Runs the component finder on five vertices: the 1-2-3 ring is the only cycle, while 4, with just
 * a self-loop, and 5, which only leads into the ring, are single-vertex independent components.
 * After new edges, the same finder is expected to find nothing until reset is given the graph.
 */
using System.Collections.Generic;
using System.Linq;
using StronglyConnectedComponents;
using Xunit;

public class CycleFinderTests
{
	[Fact]
	public void ComponentsOfMoreThanOneVertexAreCyclesAndAResetFinderFindsNewOnes()
	{
		List<Vertex<int>> graph = Enumerable.Range(1, 5).Select(i => new Vertex<int>(i)).ToList();
		// 1 -> 2 -> 3 -> 1 is a cycle; 4 only loops to itself and 5 leads into the cycle.
		graph[0].Dependencies.Add(graph[1]);
		graph[1].Dependencies.Add(graph[2]);
		graph[2].Dependencies.Add(graph[0]);
		graph[3].Dependencies.Add(graph[3]);
		graph[4].Dependencies.Add(graph[0]);
		StronglyConnectedComponentFinder<int> finder = new StronglyConnectedComponentFinder<int>();
		StronglyConnectedComponentList<int> found = finder.DetectCycle(graph);
		Assert.Equal(new[] { 1, 2, 3 }, found.Cycles().Single().Select(v => v.Value).OrderBy(v => v));
		Assert.Equal(new[] { 4, 5 }, found.IndependentComponents().Select(c => c.Single().Value).OrderBy(v => v));

		graph[3].Dependencies.Add(graph[4]);
		graph[4].Dependencies.Add(graph[3]);
		// Without reset no cycle is expected, not even the new 4-5 one; after reset both 1-2-3 and
		// 4-5 are found.
		Assert.Empty(finder.DetectCycle(graph).Cycles());
		finder.reset(graph);
		Assert.Equal(2, finder.DetectCycle(graph).Cycles().Count());
	}
}
