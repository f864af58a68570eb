/*
 * Holds the Records table's column names, which record reads pass to GetOrdinal to find each
 * field.
 */
using System.Data.OleDb;

namespace English.ThemeBase
{
	// Получение данных из таблицы Records
	//
	class tblRecords
	{
		public const string ID = "ID";
		public const string NAME = "Name";
		public const string START_TIME = "StartTime";
		public const string END_TIME = "EndTime";
		public const string ENG_TEXT = "EngText";
		public const string RUS_TEXT = "RusText";
		public const string PLAY = "Play";
	}
}
