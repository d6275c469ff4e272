/*
 * Static action table. After loading, Postprocess replaces null StateList, EffectPath and FOV
 * arrays with empty ones and indexes every ActionData by ActionId. Both OnDeserialized overloads,
 * including the serializer callback, run Postprocess and then drop ActionList. From then on all
 * lookups go through the dictionary.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using StaticData.Formatter;

namespace StaticData {
  [Serializable()]
  [Formatter(typeof(ActionFormatter))]
  public class Action : IStaticData {

    public ActionData[] ActionList;

    [NonSerialized]
    private Dictionary<string, ActionData> dic;
    
    [XmlIgnore]
    public Dictionary<string, ActionData>.ValueCollection values { get { return dic.Values; } }
    /// <summary>
    /// Unknown ids throw an Exception with the id in the message; use Contains first when absence
    /// is expected.
    /// </summary>
    public ActionData this[string actionId] {
      get {
        if (!dic.ContainsKey(actionId)){
          throw (new Exception("Action " + actionId + " NotFound"));
        }
        return dic[actionId];
      }
    }


    /// <summary>
    /// A null id returns false instead of letting the dictionary throw.
    /// </summary>
    public bool Contains(string id) {
      if (id == null) {
        return false;
      }
      return this.dic.ContainsKey(id);
    }
    
    public override void Postprocess() {
      dic = new Dictionary<string, ActionData>();
      
      foreach (ActionData data in this.ActionList) {
        if(data.StateList == null) {
          data.StateList = new StateBase[0];
        }
        if(data.EffectPath == null) {
          data.EffectPath = new string[0];
        }
        if (data.CameraAnimationInfo != null) {
          if (data.CameraAnimationInfo.fovInfoList == null) {
            data.CameraAnimationInfo.fovInfoList = new CameraAnimationInfo.FovInfo[0];
          }
        }

        // Dictionary.Add throws on a duplicate ActionId, so ids in the data must be unique.
        dic.Add(data.ActionId, data);
      }
    }

    public override void OnDeserialized() {
      this.Postprocess();
      // ActionList is cleared after indexing, so Postprocess cannot be run again on the same
      // object.
      this.ActionList = null;
    }
    
    [OnDeserialized]
    public void OnDeserialized(StreamingContext context)
    {
      this.OnDeserialized();
    }
  }

  [Serializable()]
  [XmlType("ActionCommand")]
  public class ActionCommand {
    [XmlAttribute("Id")]
    public string actionCommandId;
    [XmlElement("LinkedAction")]
    public List<LinkedAction> linkedActionList;
    [XmlElement("LinkedSkill")]
    public List<LinkedSkill> linkedSkillList;
  }
  
  [Serializable()]
  [XmlRoot("ActionGroup")]
  [XmlType("ActionGroup")]
  public class ActionGroup : IStaticData {
    [XmlElement("LinkedAction")]
    public List<LinkedAction> linkedActionList;
    [XmlIgnore]
    public Dictionary<string, LinkedAction> linkedActionDic = new Dictionary<string, LinkedAction>();
    
    /// <summary>
    /// Indexes linked actions by command; a null list leaves the dictionary empty, and a repeated
    /// command makes Add throw.
    /// </summary>
    public override void Postprocess() {
      if (this.linkedActionList != null) {
        foreach (var la in this.linkedActionList) {
          linkedActionDic.Add(la.command, la);
        }
      }
    }
  }
}
