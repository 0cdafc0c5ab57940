/*
 * Defines serializable upload settings: the UploadSettings root holds one Upload element whose
 * five integers are written as XML attributes and are also data-contract members.
 */
namespace MelraRel.PopStar
{
	using System.Runtime.Serialization;
	using System.Xml;
	using System.Xml.Serialization;

	using Newtonsoft.Json;

	/// <summary>
	/// 上传参数的类
	/// </summary>
	[DataContract]
	public class UploadParam
	{
		/// <summary>
		/// The backing fields start at 0, which is also the value an attribute absent from the XML
		/// leaves them at when deserialized.
		/// </summary>
		private int _isUp;

		private int _remain;

		private int _color;

		private int _bigWin;

		private int _bomb;


		[DataMember]
		[XmlAttribute("IsUp")]
		public int IsUp
		{
			get { return this._isUp; }
			set { this._isUp = value; }
		}

		/// <summary>
		/// 剩余
		/// </summary>
		[XmlAttribute("Remain")]
		[DataMember]
		public int Remain
		{

			get { return this._remain; }
			set { this._remain = value; }
		}
		/// <summary>
		/// 色块
		/// </summary>
		[DataMember]
		[XmlAttribute("Color")]
		public int Color
		{

			get { return this._color; }
			set { this._color = value; }
		}
		/// <summary>
		/// 大奖
		/// </summary>
		[DataMember]
		[XmlAttribute("BigWin")]
		public int BigWin
		{

			get { return this._bigWin; }
			set { this._bigWin = value; }
		}
		/// <summary>
		/// 炸弹
		/// </summary>
		[DataMember]
		[XmlAttribute("Bomb")]
		public int Bomb
		{

			get { return this._bomb; }
			set { this._bomb = value; }
		}

	}
	[XmlRoot("UploadSettings")]
	[DataContract] 
	public class UploadSettings  
	{
		public const string DEFAULT_CULTURE = "default";
		/// <summary>
		/// Upload stays null until it is set or read from an Upload element.
		/// </summary>
		[DataMember]
		[XmlElement("Upload")]
		public UploadParam Upload { get; set; }
	}
}
