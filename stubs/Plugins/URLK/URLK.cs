// Stand-in for the URLK add-on: shadow-casting field of view, Bresenham line of sight and the
// eight directions, as the game's scripts call them.
using System;
using System.Collections.Generic;
using ProD;

namespace URLK
{
    public class ShadowFOV
    {
        private static readonly int[] xx = { 1, 0, 0, -1, -1, 0, 0, 1 };
        private static readonly int[] xy = { 0, 1, -1, 0, 0, -1, 1, 0 };
        private static readonly int[] yx = { 0, 1, 1, 0, 0, -1, -1, 0 };
        private static readonly int[] yy = { 1, 0, 0, 1, -1, 0, 0, -1 };

        private float[,] resistance;
        private float[,] light;
        private int originX;
        private int originY;
        private float radius;

        /// <summary>
        /// A light map the size of the resistance map: 1 at the origin, falling with the distance to
        /// 0 at the radius. A cell of resistance 1 is lit and shades what lies behind it.
        /// </summary>
        public float[,] calculateFOV(float[,] resistanceMap, int startX, int startY, float radius)
        {
            resistance = resistanceMap;
            light = new float[resistanceMap.GetLength(0), resistanceMap.GetLength(1)];
            originX = startX;
            originY = startY;
            this.radius = radius;
            light[startX, startY] = 1f;
            for (int octant = 0; octant < 8; octant++)
                CastLight(1, 1f, 0f, xx[octant], xy[octant], yx[octant], yy[octant]);
            return light;
        }

        private void CastLight(int row, float start, float end, int xx, int xy, int yx, int yy)
        {
            if (start < end)
                return;
            float newStart = 0f;
            bool blocked = false;
            for (int distance = row; distance <= radius && !blocked; distance++)
            {
                int deltaY = -distance;
                for (int deltaX = -distance; deltaX <= 0; deltaX++)
                {
                    int x = originX + deltaX * xx + deltaY * xy;
                    int y = originY + deltaX * yx + deltaY * yy;
                    float leftSlope = (deltaX - 0.5f) / (deltaY + 0.5f);
                    float rightSlope = (deltaX + 0.5f) / (deltaY - 0.5f);

                    if (x < 0 || y < 0 || x >= light.GetLength(0) || y >= light.GetLength(1) || start < rightSlope)
                        continue;
                    if (end > leftSlope)
                        break;

                    float reach = (float)Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
                    if (reach < radius)
                        light[x, y] = Math.Max(light[x, y], 1f - reach / radius);

                    bool opaque = resistance[x, y] >= 1f;
                    if (blocked)
                    {
                        if (opaque)
                        {
                            newStart = rightSlope;
                            continue;
                        }
                        blocked = false;
                        start = newStart;
                    }
                    else if (opaque && distance < radius)
                    {
                        blocked = true;
                        CastLight(distance + 1, start, leftSlope, xx, xy, yx, yy);
                        newStart = rightSlope;
                    }
                }
            }
        }
    }

    public class BresenhamLOS
    {
        private Queue<Address> lastPath = new Queue<Address>();

        /// <summary>True when every cell on the line from one address to the other has light above 0.</summary>
        public bool isReachable(float[,] fov, Address from, Address to)
        {
            lastPath = new Queue<Address>();
            int x = from.x, y = from.y;
            int dx = Math.Abs(to.x - from.x), dy = -Math.Abs(to.y - from.y);
            int stepX = from.x < to.x ? 1 : -1, stepY = from.y < to.y ? 1 : -1;
            int error = dx + dy;
            bool reachable = true;
            while (true)
            {
                lastPath.Enqueue(new Address(x, y));
                if (x < 0 || y < 0 || x >= fov.GetLength(0) || y >= fov.GetLength(1) || fov[x, y] <= 0f)
                    reachable = false;
                if (x == to.x && y == to.y)
                    return reachable;
                int doubled = 2 * error;
                if (doubled >= dy)
                {
                    error += dy;
                    x += stepX;
                }
                if (doubled <= dx)
                {
                    error += dx;
                    y += stepY;
                }
            }
        }

        /// <summary>The line that isReachable traced last, its start first and its end last.</summary>
        public Queue<Address> getLastPath()
        {
            return lastPath;
        }
    }

    public class Direction
    {
        public enum DIR
        {
            North,
            South,
            East,
            West,
            Northeast,
            Northwest,
            Southeast,
            Southwest,
            None
        }

        /// <summary>North is y + 1 and east is x + 1.</summary>
        public static DIR getDirection(int dx, int dy)
        {
            int sx = Math.Sign(dx), sy = Math.Sign(dy);
            if (sx == 0)
                return sy > 0 ? DIR.North : (sy < 0 ? DIR.South : DIR.None);
            if (sx > 0)
                return sy > 0 ? DIR.Northeast : (sy < 0 ? DIR.Southeast : DIR.East);
            return sy > 0 ? DIR.Northwest : (sy < 0 ? DIR.Southwest : DIR.West);
        }
    }
}
