using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace StronglyConnectedComponents
{
    /// <summary>
    /// One strongly connected component, holding its vertices in the order they were popped from
    /// the finder's stack.
    /// </summary>
    public class StronglyConnectedComponent<T> : IEnumerable<Vertex<T>>
    {
        LinkedList<Vertex<T>> list;

        public StronglyConnectedComponent()
        {
            list = new LinkedList<Vertex<T>>();
        }

        public StronglyConnectedComponent(IEnumerable<Vertex<T>> collection)
        {
            list = new LinkedList<Vertex<T>>(collection);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public void Add(Vertex<T> vertex)
        {
            list.AddLast(vertex);
        }

        public System.Collections.Generic.IEnumerator<Vertex<T>> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public int Count
        {
            get
            {
                return list.Count;
            }
        }

        /// <summary>
        /// An SCC is a cycle iff there is more than 1 vetex in the connected component. A connected component consisting 
        /// of one vertex represents a vertex that is not involved in a cycle.
        /// </summary>
        public bool IsCycle
        {
            get
            {
                // A single vertex with an edge to itself still counts as not a cycle.
                return list.Count > 1;
            }
        }
    }

    /// <summary>
    /// Tarjan's strongly connected component detection algorithm.
    /// O(|V| + |E|)
    /// </summary>
    public class StronglyConnectedComponentFinder<T>
    {
        private StronglyConnectedComponentList<T> stronglyConnectedComponents;
        private Stack<Vertex<T>> stack;
        private int index;

        /// <summary>
        /// Only vertices with Index &lt; 0 are started from or recursed into, so vertices left from
        /// an earlier run must be reset first. Dependencies missing from the graph sequence are
        /// still reached through recursion.
        /// </summary>
        public StronglyConnectedComponentList<T> DetectCycle(IEnumerable<Vertex<T>> graph)
        {
            stronglyConnectedComponents = new StronglyConnectedComponentList<T>();
            index = 0;
            stack = new Stack<Vertex<T>>();

            foreach (var vertex in graph)
            {
                if (vertex.Index < 0)
                {
                    // Recursion depth can reach the length of the longest path explored.
                    StrongConnect(vertex);
                }
            }

            return stronglyConnectedComponents;
        }

        private void StrongConnect(Vertex<T> v)
        {
            // Set the depth index of v to the smallest unused index.
            v.Index = index;
            // LowLink starts at the vertex's own index and only decreases.
            v.LowLink = index;
            index++;

            stack.Push(v);

            // Consider all successors of v.
            foreach (var w in v.Dependencies)
            {
                if (w.Index < 0)
                {
                    // Successor w has not yet been visited; recurse on it.
                    StrongConnect(w);
                    // w is finished, so take the lowest index it can reach.
                    v.LowLink = Math.Min(v.LowLink, w.LowLink);
                }
                else if (stack.Contains(w))
                {
                    // Successor w is in stack S and hence in the current SCC.
                    v.LowLink = Math.Min(v.LowLink, w.Index);
                }
            }

            // If v is a root node, pop the stack and generate an SCC.
            if (v.LowLink == v.Index)
            {
                StronglyConnectedComponent<T> scc = new StronglyConnectedComponent<T>();

                Vertex<T> w;

                do
                {
                    w = stack.Pop();
                    scc.Add(w);
                }
                while (!v.Equals(w));

                stronglyConnectedComponents.Add(scc);
            }
        }
		
		public void reset(IEnumerable<Vertex<T>> graph)
		{
			foreach (Vertex<T> v in graph)
			{
				// Marks every vertex unvisited for the next DetectCycle.
				v.Index = -1;
				v.LowLink = 0;
			}
		}
    }

    public class StronglyConnectedComponentList<T> : IEnumerable<StronglyConnectedComponent<T>>
    {
        private LinkedList<StronglyConnectedComponent<T>> collection;

        public StronglyConnectedComponentList()
        {
            collection = new LinkedList<StronglyConnectedComponent<T>>();
        }

        public StronglyConnectedComponentList(IEnumerable<StronglyConnectedComponent<T>> collection)
        {
            this.collection = new LinkedList<StronglyConnectedComponent<T>>(collection);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return collection.GetEnumerator();
        }

        public void Add(StronglyConnectedComponent<T> scc)
        {
            collection.AddLast(scc);
        }

        public int Count
        {
            get
            {
                return collection.Count;
            }
        }

        public IEnumerator<StronglyConnectedComponent<T>> GetEnumerator()
        {
            return collection.GetEnumerator();
        }

        /// <summary>
        /// Returns the collection excluding connected components with more than 1 vertex.
        /// </summary>
        /// <returns>Collection of independent connected components (distinct vertices in the 'graph').</returns>
        public IEnumerable<StronglyConnectedComponent<T>> IndependentComponents()
        {
            return this.Where(c => !c.IsCycle);
        }

        /// <summary>
        /// Returns the connected components with more than 1 vertex.
        /// </summary>
        public IEnumerable<StronglyConnectedComponent<T>> Cycles()
        {
            return this.Where(c => c.IsCycle);
        }
    }

    /// <summary>
    /// Dependencies are outgoing edges; Index -1 marks unvisited, and Index and LowLink are scratch
    /// state written by the finder.
    /// </summary>
    public class Vertex<T>
    {
        internal int Index { get; set; }
        internal int LowLink { get; set; }

        public T Value { get; set; }
        public ICollection<Vertex<T>> Dependencies { get; set; }

        /// <summary>
        /// Initializes properties with default values.
        /// </summary>
        public Vertex()
        {
            Index = -1;
            Dependencies = new List<Vertex<T>>();
        }

        public Vertex(T value)
            : this()
        {
            Value = value;
        }

        public Vertex(IEnumerable<Vertex<T>> dependencies)
        {
            Index = -1;
            // ToList copies the sequence, so the vertex owns its own edge collection.
            Dependencies = dependencies.ToList();
        }

        public Vertex(T value, IEnumerable<Vertex<T>> dependencies)
            : this(dependencies)
        {
            Value = value;
        }
    }
}
