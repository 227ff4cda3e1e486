using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Galsanor.Meters
{
	public abstract class Archive
	{
		/// <summary>
		/// Key of the ArchiveField in a column's ExtendedProperties.
		/// </summary>
		public const string FLD_EXTPROP_KEY = "fieldInfo";

		public Meter Meter { get; private set; }
		public ArchiveType ArchiveType { get; private set; }

		protected Archive(Meter meter, ArchiveType at)
		{
			Meter = meter;
			ArchiveType = at;
		}
	}

	/// <summary>
	/// Records at fixed intervals: column 0 is the record time (primary key), every other column
	/// carries its ArchiveField under FLD_EXTPROP_KEY.
	/// </summary>
	public class IntervalArchive : Archive
	{
		public DataTable Table { get; private set; }

		public IntervalArchive(Meter meter, ArchiveType at) : base(meter, at)
		{
			Table = new DataTable(at.Name);
			Table.PrimaryKey = new[] { Table.Columns.Add("tm", typeof(DateTime)) };
		}

		/// <summary>
		/// The template's columns (with their captions and extended properties) follow the time
		/// column.
		/// </summary>
		public IntervalArchive(Meter meter, ArchiveType at, DataTable template) : this(meter, at)
		{
			foreach (DataColumn c in template.Columns)
			{
				var nc = Table.Columns.Add(c.ColumnName, c.DataType);
				nc.Caption = c.Caption;
				foreach (var k in c.ExtendedProperties.Keys)
					nc.ExtendedProperties[k] = c.ExtendedProperties[k];
			}
		}

		/// <summary>
		/// One entry per column, null for the time column.
		/// </summary>
		public IList<ArchiveField> Fields
		{
			get { return Table.Columns.Cast<DataColumn>().Select(c => c.ExtendedProperties[FLD_EXTPROP_KEY] as ArchiveField).ToList(); }
		}
	}

	public class ServiceArchive : Archive
	{
		public readonly List<ServiceRecord> Records = new List<ServiceRecord>();

		public ServiceArchive(Meter meter, ArchiveType at) : base(meter, at)
		{
		}
	}

	public class ServiceRecord
	{
		public DateTime tm;
		public string @event;
		public string description;
	}
}
