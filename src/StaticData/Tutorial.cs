/*
 * Tutorial wraps a flat list of TutorialData entries, each naming a scene, a level range and an
 * ordered series of TutorialStep elements.
 */
namespace StaticData
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;

	[Serializable]
	public class Tutorial
	{
		[XmlElement("TutorialData")]
		public List<TutorialData> tutorialDataList = new List<TutorialData>();
	}

	[Serializable]
	public class TutorialData{
		/// <summary>
		/// Read from an Id attribute rather than a child element, so the XML must carry it as Id on
		/// the TutorialData element itself.
		/// </summary>
		[XmlAttribute("Id")]
		public string id;
		
		public string sceneName;

		public string startMethod;
		
		public int requiredLevel = 1;
		
		public int maxLevel = 100;
		
		[XmlArray("ItemList"),XmlArrayItem("Item")]
		public List<SimpleItemModel> itemList;
		
		[XmlElement("TutorialStep")]
		public List<TutorialStep> tutorialStep = new List<TutorialStep>();
	}

	[Serializable]
	public class TutorialStep{
		
		public string dialogue;

		public string instructorPath;
		
		public string touchPrefabTargetName;
		
		public string startMethod;

	}
}
