// Stand-in for the A* Pathfinding Project's Seeker and Path: a path is the straight line from start
// to end, handed to the callback on the next frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();

        public float GetTotalLength()
        {
            float length = 0;
            for (int i = 1; i < vectorPath.Count; i++) length += Vector3.Distance(vectorPath[i - 1], vectorPath[i]);
            return length;
        }
    }

    public class Seeker : MonoBehaviour
    {
        bool isDone = true;

        public bool IsDone() { return isDone; }

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            Path path = new Path();
            path.vectorPath.Add(start);
            path.vectorPath.Add(end);
            isDone = false;
            StartCoroutine(Deliver(path, callback));
            return path;
        }

        IEnumerator Deliver(Path path, OnPathDelegate callback)
        {
            yield return null;
            isDone = true;
            if (callback != null) callback(path);
        }
    }
}
