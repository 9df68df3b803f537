/*
 * Loads per-model damage tables from Resources under a shared folder and caches each one by its
 * relative path. A table lists health thresholds, each with a set of point indices. GetDamagePoint
 * returns the indices of the highest threshold at or below a given value.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// Класс для работы со всей информацией из ModelToDestroy.xml
    /// </summary>
    public class ModelToDestroyXML
    {
        private const string INFORMATION_FILE = "Game/DamageToModel/";


        private static List<Destroys> mvDestroys = new List<Destroys>();

        /// <summary>
        /// Adds to the cache on every successful load without checking for an existing entry, so
        /// calling LoadFile directly for a cached path stores a second copy; GetFile avoids this.
        /// An absent asset is logged and gives null without being cached, so every later GetFile
        /// retries the load.
        /// </summary>
        public static Destroys LoadFile(string path)
        {
            var xmlAsset = Resources.Load(INFORMATION_FILE + path) as TextAsset;

            if (xmlAsset == null)
            {
                Debug.Log("File not Found := " + INFORMATION_FILE + path);
                return null;
            }

            TextReader textReader = new StringReader(xmlAsset.text);
            var serializer = new XmlSerializer(typeof (Destroys));
            var res = (Destroys) serializer.Deserialize(textReader);
            textReader.Close();

            // Set after parsing so the cache key equals the path that was requested.
            res.pathFile = path;
            mvDestroys.Add(res);
            // Sorted ascending by health so GetDamagePoint can scan from the top down.
            res.Sort();

            return res;
        }

        public static Destroys GetFile(string path)
        {
            foreach (Destroys destroy in mvDestroys)
            {
                if (destroy.pathFile == path)
                    return destroy;
            }
            return LoadFile(path);
        }
    }


    [XmlRootAttribute("XMLDamages")]
    public class Destroys
    {
        [XmlElement("XMLDamage")]
        public List<Destroy> Events = new List<Destroy>();

        public string pathFile;

        public void Sort()
        {
            Events.Sort((t1, t2) => t1.Health.CompareTo(t2.Health));
        }

        /// <summary>
        /// Example: thresholds 25, 50 and 75 with proc 60. Scanning down, 75 fails and 50 passes,
        /// so the point indices of the 50 entry are returned. A proc below the lowest threshold, or
        /// an empty table, yields an empty list.
        /// </summary>
        public List<int> GetDamagePoint(float proc)
        {
            var res = new List<int>();
            for (int i = Events.Count - 1; i >= 0; i--)
            {
                if (Events[i].Health <= proc)
                {
                    foreach (Point point in Events[i].points)
                    {
                        res.Add(point.Index);
                    }

                    break;
                }
            }

            return res;
        }


        public void Test()
        {
            foreach (Destroy destroy in Events)
            {
                foreach (Point point in destroy.points)
                {
                }
            }
        }
    }

    [XmlRootAttribute("XMLDamage")]
    public class Destroy
    {
        [XmlAttribute("health")]
        public int Health;
        [XmlElement("Point")] public List<Point> points = new List<Point>();
    }

    [XmlRootAttribute("Point")]
    public class Point
    {
        [XmlAttribute("Index")]
        public int Index;
    }
}
