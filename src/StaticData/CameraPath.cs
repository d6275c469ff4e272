/*
 * Stores a camera route as a list of CameraPathNode entries, read from Node elements inside a
 * NodeList wrapper.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// カメラの軌道データ
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute("CameraPath")]
    public class CameraPath : IStaticData
    {
        /// <summary>
        /// カメラの経路情報
        /// </summary>
        [XmlArrayAttribute("NodeList")]
        [XmlArrayItemAttribute("Node", typeof(CameraPathNode))]
		public List<CameraPathNode> pathNodeList;

		/// <summary>
		/// Nothing is derived after loading, so the nodes stay in document order.
		/// </summary>
		public override void Postprocess() { }
    }
}
