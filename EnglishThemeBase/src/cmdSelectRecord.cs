using System.Data;
using System.Data.OleDb;
using System.Collections;

namespace English.ThemeBase
{
	// Выборка данных из таблицы Records
	class cmdSelectRecord : cmdSelect
	{
		// Приватный конструктор, такой объект не ожидается
		private cmdSelectRecord()
		{
			// Задаем базовый текст запроса
			m_cmdBaseText = "SELECT " +
				"[ID], [Name], " +
				"[StartTime], [EndTime], " +
				"[EngText], [RusText] "+
				"FROM [Records] ";
			// Задаем дополнительный текст запроса
			m_cmdAddText = "";
		}

		// Считать запись
		public English.Types.BaseRecord Read()
		{
			return ReadObject() as English.Types.BaseRecord;
		}

		// Выполнить команду и инициализировать ридер полученной выборкой
		public override void Execute()
		{
			base.Execute();
		}

		// Перегружаемый метод прочтения всех полей
		protected override object ReadFields()
		{
			English.Types.BaseRecord _BaseRecord = new English.Types.BaseRecord();

			// Columns are found by the tblRecords names, which must match the SELECT; a NULL value
			// throws.
			_BaseRecord.ID = this.m_reader.GetInt32(m_reader.GetOrdinal(tblRecords.ID));
			_BaseRecord.name = this.m_reader.GetString(m_reader.GetOrdinal(tblRecords.NAME));
			_BaseRecord.startEng = this.m_reader.GetInt32(m_reader.GetOrdinal(tblRecords.START_TIME));
			_BaseRecord.endEng = this.m_reader.GetInt32(m_reader.GetOrdinal(tblRecords.END_TIME));
			_BaseRecord.rusText = this.m_reader.GetString(m_reader.GetOrdinal(tblRecords.RUS_TEXT));

			return _BaseRecord;
			
		}

		public ArrayList GetRecords()
		{
			ArrayList ret = new ArrayList();
			Execute();
			English.Types.BaseRecord rec = null;
			// Null marks the end; the reader is then closed.
			while ((rec = this.Read()) != null)
				ret.Add(rec);
			return ret;
		}

		/// <summary>
		/// The only instance, since the constructor is private; callers share one command and
		/// reader, so reads must not overlap.
		/// </summary>
		public static cmdSelectRecord cmd = new cmdSelectRecord();

	}
}
