/*
 * Keeps a fixed set of archive kinds as static instances of a sealed class, each with a name, a
 * description, a short acronym and whether it is an interval archive. The private constructor
 * means only these seven instances exist, which is what makes comparison by reference sound.
 */
namespace Galsanor.Meters
{
	/// <summary>
	/// A kind of meter archive. The instances are compared by reference.
	/// </summary>
	public sealed class ArchiveType
	{
		public static readonly ArchiveType Hour = new ArchiveType("Hour", "часовой архив", "Час", true);
		public static readonly ArchiveType Day = new ArchiveType("Day", "суточный архив", "Сут", true);
		public static readonly ArchiveType Month = new ArchiveType("Month", "месячный архив", "Мес", true);
		public static readonly ArchiveType Control = new ArchiveType("Control", "контрольный архив", "Контр", true);
		/// <summary>
		/// The three logs pass false, so they are service archives.
		/// </summary>
		public static readonly ArchiveType ParamsLog = new ArchiveType("ParamsLog", "архив изменений БД", "Изм", false);
		public static readonly ArchiveType PowerLog = new ArchiveType("PowerLog", "архив перерывов питания", "Пит", false);
		public static readonly ArchiveType ErrorsLog = new ArchiveType("ErrorsLog", "архив нештатных ситуаций", "НС", false);

		public string Name { get; private set; }
		public string Description { get; private set; }
		/// <summary>
		/// Short name; report templates name their data sources by it.
		/// </summary>
		public string Acronym { get; private set; }
		public bool IsIntervalArchive { get; private set; }
		/// <summary>
		/// Derived from IsIntervalArchive, so every kind is exactly one of the two.
		/// </summary>
		public bool IsServiceArchive { get { return !IsIntervalArchive; } }

		private ArchiveType(string name, string description, string acronym, bool interval)
		{
			Name = name;
			Description = description;
			Acronym = acronym;
			IsIntervalArchive = interval;
		}

		public override string ToString()
		{
			// Name, e.g. "Hour", is also what IntervalArchive names its DataTable.
			return Name;
		}
	}
}
