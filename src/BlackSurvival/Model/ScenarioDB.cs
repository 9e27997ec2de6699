/*
 * Loads four named scenario texts through LocalizationDB.Dynamic when the class is constructed.
 * Each text is cleaned of line markers, parsed as XML and turned into a ScenarioInfo. Lookups
 * search that list by string id, and integer ids are first zero-padded to five digits.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace BlackSurvival.Model
{
	public class ScenarioDB
	{
		private List<ScenarioInfo> scenarioList;
			
		public ScenarioDB()
		{
			scenarioList = new List<ScenarioInfo>();
			
			// ScenarioDB에 데이터 넣기
			scenarioList.Add(Load("Intro"));
			scenarioList.Add(Load("Intro_Skip"));
			scenarioList.Add(Load("Tutorial_1"));
			scenarioList.Add(Load("Education"));
		}
		
		private ScenarioInfo Load(string filename)
		{
			return Parse(LocalizationDB.Dynamic("Scenario/" + filename));
		}
		
		private ScenarioInfo Parse(string text)
		{
			// Literal backslash-n pairs are removed and each "@@" becomes a real line break, so
			// the text a\nb@@c becomes "ab", a newline, then "c".
			text = text.Replace("\\n", string.Empty);
			text = text.Replace("@@", "\n");

			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(text);														// load xml datafile
			return ParseXml(xmlDoc);
		}

		private ScenarioInfo Parse(UnityEngine.TextAsset textAsset)
		{
			return Parse(textAsset.text);
		}

		
		public ScenarioInfo GetScenario(int id)
		{
			// For example, 42 becomes "00042"; ids with more than five digits keep all their
			// digits.
			return GetScenario(string.Format("{0:00000}", id));
		}
		
		public ScenarioInfo GetScenario(string id)
		{
			// Returns the first scenario with that id, or null if none matches.
			return scenarioList.Find(x => x.id == id);
		}

		// read data from XML
		private ScenarioInfo ParseXml(XmlDocument xmlDoc)
		{
			// scenario header section
			string id		= (xmlDoc.GetElementsByTagName("scene").Item(0).Attributes["id"] as XmlNode).Value;
			// Only the first scene and summary elements are read, and a missing element or
			// attribute throws NullReferenceException.
			string stageName= (xmlDoc.GetElementsByTagName("scene").Item(0).Attributes["name"] as XmlNode).Value;
			string objective= (xmlDoc.GetElementsByTagName("summary").Item(0).Attributes["goal"] as XmlNode).Value;
			string reward	= (xmlDoc.GetElementsByTagName("summary").Item(0).Attributes["desc"] as XmlNode).Value;
			
			// scenario body section
			string stage	= (xmlDoc.GetElementsByTagName("contents").Item(0) as XmlNode).OuterXml;
		

			// The body is the first contents element's full markup, tags included, passed on
			// unparsed.
			return new ScenarioInfo(id, stageName, objective, reward, stage);
		}
	}
}
