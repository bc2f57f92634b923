/*
 * Holds a level as plain data: a name, a number and a list of entities, each with a position, a
 * force vector, a sprite type and named paths made of typed points with a speed. Point kinds are
 * read from text by stringToType.
 */
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Mathematics;
using System.Windows;
using System;

public class Level
{
    public string Name { get; set; }
    public int Number { get; set; }
    public List<Entity> EntityList { get; set; }

    public class Path
    {
        public string name;
        public List<PosData> posList = new List<PosData>();

        public class PosData
        {
            public enum Type { Unknown, PathPoint, StopPoint, JumpPoint, Relative, Absolute };
            public float X;
            public float Y;
            public float speed;
            public Type type;

            /// <summary>
            /// Accepts "PathPoint" or "PP", "StopPoint" or "SP", and "JP". Any other string,
            /// including null, gives Unknown, so Relative and Absolute are never returned here.
            /// </summary>
            public static Type stringToType(string typeStr)
            {
                switch (typeStr)
                {
                    case "PathPoint":
                    case "PP":
                        return Type.PathPoint;
                    case "StopPoint":
                    case "SP":
                        return Type.StopPoint;
                    case "JP":
                        return Type.JumpPoint;
                }
                return Type.Unknown;
            }
        }

    }

    public class Entity
    {
        public Vector2 pos;
        public Vector2 force;
        public Type spriteType;
        public Dictionary<string, Path> pathMap;
    }
}
