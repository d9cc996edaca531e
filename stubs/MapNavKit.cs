// Stands in for the MapNavKit package (path finding on a grid of nodes): the square grid that
// ScenarioManager derives from, its nodes and the link data between two nodes, as the game calls them.
using System.Collections.Generic;
using UnityEngine;

namespace MapNavKit {

	/// <summary>
	/// A size x size grid of nodes, node idx = row * size + column, built from the tile objects.
	/// </summary>
	public class MapNavSquare : MonoBehaviour {

		public delegate float NodeCostCallback(MapNavNode from, MapNavNode to);

		public MapNavNode[] grid = new MapNavNode[0];
		int grid_size;

		public void CreateGrid(GameObject[] nodes, int size) {
			grid_size = size;
			grid = new MapNavNode[size * size];
			for (int i = 0; i < grid.Length; i++) {
				MapNavNode node = new MapNavNode();
				node.idx = i;
				node.localPosition = nodes[i].transform.position;
				node.h = (int)System.Math.Round(node.localPosition.y);
				node.isValid = true;
				grid[i] = node;
			}
			OnGridChanged(true);
		}

		public virtual void OnGridChanged(bool created) {
		}

		/// <summary>
		/// Steps between two nodes when diagonal steps are allowed: 1 means neighbours.
		/// </summary>
		public int Distance(int idx1, int idx2) {
			return System.Math.Max(System.Math.Abs(idx1 / grid_size - idx2 / grid_size), System.Math.Abs(idx1 % grid_size - idx2 % grid_size));
		}

		/// <summary>
		/// A* over the 8 neighbours of each node. A step is taken only where costCallback(from, to) is
		/// above 0. The path leaves out the start and ends on the end; it is empty when there is no way.
		/// </summary>
		public List<MapNavNode> Path(MapNavNode start, MapNavNode end, NodeCostCallback costCallback) {
			List<MapNavNode> path = new List<MapNavNode>();
			if (start == null || end == null || start == end) {
				return path;
			}
			float[] cost = new float[grid.Length];
			int[] came_from = new int[grid.Length];
			bool[] closed = new bool[grid.Length];
			for (int i = 0; i < grid.Length; i++) {
				cost[i] = float.MaxValue;
				came_from[i] = -1;
			}
			List<int> open = new List<int>();
			cost[start.idx] = 0;
			open.Add(start.idx);
			while (open.Count > 0) {
				int best = 0;
				for (int k = 1; k < open.Count; k++) {
					if (cost[open[k]] + Distance(open[k], end.idx) < cost[open[best]] + Distance(open[best], end.idx)) {
						best = k;
					}
				}
				int current = open[best];
				open.RemoveAt(best);
				if (current == end.idx) {
					break;
				}
				closed[current] = true;
				int row = current / grid_size;
				int col = current % grid_size;
				for (int dr = -1; dr <= 1; dr++) {
					for (int dc = -1; dc <= 1; dc++) {
						int r = row + dr;
						int c = col + dc;
						if ((dr == 0 && dc == 0) || r < 0 || r >= grid_size || c < 0 || c >= grid_size) {
							continue;
						}
						int next = r * grid_size + c;
						if (closed[next] || !grid[next].isValid) {
							continue;
						}
						float step = costCallback(grid[current], grid[next]);
						if (step > 0 && cost[current] + step < cost[next]) {
							cost[next] = cost[current] + step;
							came_from[next] = current;
							if (!open.Contains(next)) {
								open.Add(next);
							}
						}
					}
				}
			}
			if (came_from[end.idx] == -1) {
				return path;
			}
			for (int i = end.idx; i != start.idx; i = came_from[i]) {
				path.Insert(0, grid[i]);
			}
			return path;
		}
	}

	public class MapNavNode {

		public int idx;
		public int h;
		public Vector3 localPosition;
		public bool isValid;
		public List<MapNavNodeLink> linkData;

		public Vector3 position {
			get { return localPosition; }
		}

		/// <summary>
		/// The link from this node to the node targetIdx, or null when there is none.
		/// </summary>
		public MapNavNodeLink GetLinkData(int targetIdx) {
			if (linkData == null) {
				return null;
			}
			for (int i = 0; i < linkData.Count; i++) {
				if (linkData[i].nodeIdx == targetIdx) {
					return linkData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Writes the link both ways: on this node toward targetIdx and on that node toward this one.
		/// </summary>
		public void UpdateOrCreateLinkData(int targetIdx, int data, MapNavSquare map) {
			SetLink(targetIdx, data);
			if (targetIdx >= 0 && targetIdx < map.grid.Length) {
				map.grid[targetIdx].SetLink(idx, data);
			}
		}

		void SetLink(int targetIdx, int data) {
			MapNavNodeLink link = GetLinkData(targetIdx);
			if (link == null) {
				if (linkData == null) {
					linkData = new List<MapNavNodeLink>();
				}
				link = new MapNavNodeLink();
				link.nodeIdx = targetIdx;
				linkData.Add(link);
			}
			link.data = data;
		}
	}

	public class MapNavNodeLink {

		public int nodeIdx;
		public int data;
	}
}
