/*
 * Holds a FIFO of XML job nodes and counts jobs that were dequeued but not yet reported finished.
 * Dequeue raises activeCount and Report lowers it, never below zero, so each consumer pairs one
 * Dequeue with one Report. Nodes are the children of an element, passed in directly or parsed from
 * an XML string's document element.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

namespace Scenario
{

    public class JobQueue
    {
        Queue<XmlNode> jobs;
        // 시작했지만 아직 끝나지 않은 메소드의 갯수
        int activeCount;
        public bool anonymous;

        public JobQueue()
        {
            Init();
        }

        public JobQueue(string str)
        {
            Init();
            LoadString(str);
        }

        public JobQueue(XmlNode xmlNode)
        {
            Init();
            EnqueueChilds(xmlNode);
        }

        public void Init()
        {
            jobs = new Queue<XmlNode>();
            activeCount = 0;
        }

        /// <summary>
        /// Skips comment nodes and enqueues every other child in document order. If a child fails,
        /// its XML is logged and the loop goes on.
        /// </summary>
        public void EnqueueChilds(XmlNode xml)
        {
            var it = xml.GetEnumerator();
            while(it.MoveNext())
            {
                
                try
                {
                    if((it.Current as XmlNode).Name=="#comment"){
                        continue;
                    }
                    Enqueue(it.Current as XmlNode);
                }
                catch
                {
                    ArchLogger.Error((it.Current as XmlNode).OuterXml);
                }
            }
        }

        public void LoadString(string str)
        {
            XmlDocument doc = new XmlDocument();
            // Malformed XML throws from LoadXml before anything is enqueued.
            doc.LoadXml(str);
            EnqueueChilds(doc.DocumentElement);
        }

        public void Enqueue(XmlNode xmlNode)
        {
            jobs.Enqueue(xmlNode);
        }

        /// <summary>
        /// Marks the job as active; the caller must call Report once when that job ends.
        /// </summary>
        public XmlNode Dequeue()
        {
            activeCount += 1;
            return jobs.Dequeue();
        }

        public int ActiveCount
        {
            get
            {
                return activeCount;
            }
        }

        public int Count
        {
            get
            {
                return jobs.Count;
            }
        }

        public void Report()
        {
            if (activeCount > 0)
            {
                activeCount -= 1;
            }
        }

        /// <summary>
        /// Drops pending jobs and zeroes the counter even while jobs are still running. Later
        /// Reports from those jobs are absorbed by the zero floor in Report.
        /// </summary>
        public void ClearQueue()
        {
            jobs.Clear();
            activeCount = 0;
        }
    }
}
