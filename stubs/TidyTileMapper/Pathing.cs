// Stand-in for the Tidy Tile Mapper asset: the path nodes, pathing entity interface and weighted grid path search.
using System.Collections.Generic;

namespace DopplerInteractive.TidyTileMapper
{
	internal static class TidyTileMapperPlaceholder { }
}

namespace DopplerInteractive.TidyTileMapper.Utilities
{
	internal static class UtilitiesPlaceholder { }
}

namespace DopplerInteractive.TidyTileMapper.Utilities.Pathing
{
	public class PathNode
	{
		public int x, y;
		public PathNode(int x, int y) { this.x = x; this.y = y; }
		public override string ToString() => "(" + x + ", " + y + ")";
	}

	public interface IPathingEntity
	{
		bool CanMoveTo(int x, int y);
		float GetWeightAt(PathNode pathNode);
	}

	public static class PathFinder
	{
		static readonly int[] dx = { 0, 1, 0, -1 }, dy = { 1, 0, -1, 0 };

		public static List<PathNode> FindPath(IPathingEntity entity, int startX, int startY, int goalX, int goalY, int width, int height)
		{
			if (startX < 0 || startY < 0 || startX >= width || startY >= height || goalX < 0 || goalY < 0 || goalX >= width || goalY >= height) return null;
			float[] cost = new float[width * height];
			int[] from = new int[width * height];
			for (int i = 0; i < cost.Length; i++) { cost[i] = float.PositiveInfinity; from[i] = -1; }
			int start = startY * width + startX, goal = goalY * width + goalX, order = 0;
			PriorityQueue<int, (float, int)> open = new PriorityQueue<int, (float, int)>();
			cost[start] = 0;
			open.Enqueue(start, (0, order++));
			while (open.TryDequeue(out int at, out (float c, int) key))
			{
				if (key.c > cost[at]) continue;
				if (at == goal) break;
				for (int d = 0; d < 4; d++)
				{
					int nx = at % width + dx[d], ny = at / width + dy[d], n = ny * width + nx;
					if (nx < 0 || ny < 0 || nx >= width || ny >= height) continue;
					PathNode node = new PathNode(nx, ny);
					if (n != goal && !entity.CanMoveTo(nx, ny)) continue;
					float c = cost[at] + System.Math.Max(0, 1 + entity.GetWeightAt(node));
					if (c >= cost[n]) continue;
					cost[n] = c;
					from[n] = at;
					open.Enqueue(n, (c, order++));
				}
			}
			if (float.IsPositiveInfinity(cost[goal])) return null;
			List<PathNode> path = new List<PathNode>();
			for (int i = goal; i != start; i = from[i]) path.Insert(0, new PathNode(i % width, i / width));
			return path;
		}
	}
}
