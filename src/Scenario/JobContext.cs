/*
 * Runs one scenario job at a time. ReadJob takes the next XML node from a JobQueue and asks
 * ScenarioManager for a method registered under the node's element name. It then turns the node's
 * attributes into a string dictionary, parses them into the method and starts it. Proc is then
 * called repeatedly until the method's Update returns true or throws; at that point the queue is
 * told through Report and host is cleared, so Active turns false. While the job runs, the method
 * can keep strings and arbitrary objects here in two separate stores.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using Object = System.Object;

namespace Scenario
{
    public class JobContext
    {
        /// <summary>
        /// Set by ReadJob and cleared on every path that ends the job; Active only tests whether it
        /// is non-null.
        /// </summary>
        JobQueue host;
        XmlNode job;
        /// <summary>
        /// Only assigned in ReadJob, so the string-value methods need a job to have been read
        /// first.
        /// </summary>
        Dictionary<string, string> dic;
        Dictionary<string, Object> objDic;
        ScenarioMethod method;
        
        public JobContext()
        {
            objDic = new Dictionary<string, object>();
        }

        public bool Active
        {
            get
            {
                return host != null;
            }
        }

        public XmlNode GetJobNode()
        {
            return job;
        }

        /// <summary>
        /// Overwrites an existing key. Any exception is swallowed silently, including the one
        /// raised when no job has been read yet.
        /// </summary>
        public void SetValue(string key, string value)
        {
            try
            {
                if (dic.ContainsKey(key))
                {
                    dic[key] = value;
                }
                else
                {
                    dic.Add(key, value);
                }
            }
            catch
            {

            }
        }

        public string GetValue(string key)
        {
            string value;
            if (dic.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        public bool IsContainsValue(string key)
        {
            return dic.ContainsKey(key);
        }

        /// <summary>
        /// Converts the stored string with Convert.ChangeType, so "42" read as int gives 42. A
        /// missing key gives default(T), while a string that does not parse as T throws to the
        /// caller.
        /// </summary>
        public T GetValue<T>(string key)
        {
            string value;
            if (dic.TryGetValue(key, out value))
            {
                object vo = Convert.ChangeType(value, typeof(T));
                if (vo != null)
                {
                    return (T)vo;
                }
            }

            return default(T);
        }

        public void SetObject(string key, object value)
        {
            try
            {
                if (objDic.ContainsKey(key))
                {
                    objDic[key] = value;
                }
                else
                {
                    objDic.Add(key, value);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gives default(T) when the key is missing or the stored value is not a T; a stored null
        /// also fails the is-test.
        /// </summary>
        public T GetObject<T>(string key)
        {
            Object obj;
            if (objDic.TryGetValue(key, out obj))
            {
                if (obj is T)
                {
                    return (T)obj;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Must follow ReadJob. A true result or any exception each end the job: Report is sent
        /// once and host is cleared.
        /// </summary>
        public void Proc()
        {
            try
            {
                if (method.Update(this))
                {
                    host.Report();
                    host = null;
                }
            }
            catch
            {
                host.Report();
                host = null;
            }
        }

        /// <summary>
        /// Clears objDic first, so objects from the previous job are not visible to the new one.
        /// Dequeue counts the job as active, and every path that ends it calls Report.
        /// </summary>
        public void ReadJob(JobQueue host)
        {
            objDic.Clear();
            this.host = host;
            this.job = host.Dequeue();
            ArchLogger.DebugHighlight(job.OuterXml);
              
            string name = job.Name;
            
            // An unknown element name gives a null method, which ends the job at once with one
            // Report.
            method = MonoBehaviourInstance<ScenarioManager>.Instance.CreateMethod(name);
            if (method == null || string.IsNullOrEmpty(name))
            {
                ArchLogger.Error("Not registered type of scenario method: {0}", name);
                host.Report();
                this.host = null;
                return;
            }
            dic = ParseXmlToDictionary(job);
            try
            {
                // Parse or Start exceptions are only logged; host stays set, so Proc keeps being
                // called for this job.
                method.Parse(dic, name);
                method.Start(this);
            }
            catch (Exception e)
            {
                ArchLogger.Error(e.ToString());
            }
        }

        public void Release()
        {
            method.Release();
            this.host.Report();
            this.host = null;
        }

        /// <summary>
        /// Copies every attribute name and value into a new dictionary. If Attributes is null, as
        /// for text or comment nodes, the exception is logged and the dictionary gathered so far
        /// (empty) is returned.
        /// </summary>
        public static Dictionary<string, string> ParseXmlToDictionary(XmlNode xmlNode)
        {
            var dic = new Dictionary<string, string>();
            try
            {
                var enumerator = xmlNode.Attributes.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    XmlNode node = enumerator.Current as XmlNode;
                    if (node != null)
                    {
                        dic.Add(node.Name, node.Value);
                    }
                }
            }
            catch (Exception e)
            {
            	ArchLogger.Exception(e);
                return dic;
            }
            return dic;
        }
    }
}
