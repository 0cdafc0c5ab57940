namespace MelraRel.PopStar
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Xml.Serialization;

	/// <summary>
	/// Event Metric Class;
	/// </summary>
	[DataContract]
	[XmlRoot("eventMetrics")]
	public class EventMetrics
	{
		/// <summary>
		/// A constant is never written by either serializer, so it stays in code only.
		/// </summary>
		public const string DEFAULT_CULTURE = "default";

		/// <summary>
		/// Gets or sets the event values.
		/// </summary>
		/// <value>
		/// The event values.
		/// </value>
		[DataMember]
		[XmlElement("event")]
		public List<EventValue> eventValues { get; set; }
	}

	/// <summary>
	/// Holds one metric row. Each item of eventValues becomes its own &lt;event&gt; element
	/// directly under &lt;eventMetrics&gt;, with no wrapper element. Every value is an attribute on
	/// that element, so the XML names stay fixed if a property is renamed. The data contract names,
	/// and their default alphabetical order, follow the property names instead.
	/// </summary>
	[DataContract]
	public class EventValue
	{

		/// <summary>
		/// Counts and averages are kept as text, so no parsing or number format is applied here. A
		/// null value leaves its attribute out of the XML.
		/// </summary>
		private string _usersLastWeek;
		private string _usersLastMonth;
		private string _usersLastDay;
		private string _totalSessions;
		private string _totalCount;
		private string _eventName;
		private string _avgUsersLastWeek;
		private string _avgUsersLastMonth;
		private string _avgUsersLastDay;

		/// <summary>
		/// Gets or sets the users last week.
		/// </summary>
		/// <value>
		/// The users last week.
		/// </value>
		[XmlAttribute("usersLastWeek")]
		[DataMember]
		public string UsersLastWeek
		{
			get { return this._usersLastWeek; }
			set { this._usersLastWeek = value; }
		}

		/// <summary>
		/// Gets or sets the users last month.
		/// </summary>
		/// <value>
		/// The users last month.
		/// </value>
		[DataMember]
		[XmlAttribute("usersLastMonth")]
		public string UsersLastMonth
		{
			get { return this._usersLastMonth; }
			set { this._usersLastMonth = value; }
		}

		/// <summary>
		/// Gets or sets the users last day.
		/// </summary>
		/// <value>
		/// The users last day.
		/// </value>
		[DataMember]
		[XmlAttribute("usersLastDay")]
		public string UsersLastDay
		{
			get { return this._usersLastDay; }
			set { this._usersLastDay = value; }
		}

		/// <summary>
		/// Gets or sets the total sessions.
		/// </summary>
		/// <value>
		/// The total sessions.
		/// </value>
		[XmlAttribute("totalSessions")]
		[DataMember]
		public string TotalSessions
		{
			get { return this._totalSessions; }
			set { this._totalSessions = value; }
		}

		/// <summary>
		/// Gets or sets the total count.
		/// </summary>
		/// <value>
		/// The total count.
		/// </value>
		[DataMember]
		[XmlAttribute("totalCount")]
		public string TotalCount
		{
			get { return this._totalCount; }
			set { this._totalCount = value; }
		}

		/// <summary>
		/// Gets or sets the name of the event.
		/// </summary>
		/// <value>
		/// The name of the event.
		/// </value>
		[XmlAttribute("eventName")]
		[DataMember]
		public string EventName
		{
			get { return this._eventName; }
			set { this._eventName = value; }
		}

		/// <summary>
		/// Gets or sets the avg users last week.
		/// </summary>
		/// <value>
		/// The avg users last week.
		/// </value>
		[DataMember]
		[XmlAttribute("avgUsersLastWeek")]
		public string AvgUsersLastWeek
		{
			get { return this._avgUsersLastWeek; }
			set { this._avgUsersLastWeek = value; }
		}

		/// <summary>
		/// Gets or sets the avg users last month.
		/// </summary>
		/// <value>
		/// The avg users last month.
		/// </value>
		[DataMember]
		[XmlAttribute("avgUsersLastMonth")]
		public string AvgUsersLastMonth
		{
			get { return this._avgUsersLastMonth; }
			set { this._avgUsersLastMonth = value; }
		}

		/// <summary>
		/// Gets or sets the avg users last day.
		/// </summary>
		/// <value>
		/// The avg users last day.
		/// </value>
		[DataMember]
		[XmlAttribute("avgUsersLastDay")]
		public string AvgUsersLastDay
		{
			get { return this._avgUsersLastDay; }
			set { this._avgUsersLastDay = value; }
		}
	}
}
