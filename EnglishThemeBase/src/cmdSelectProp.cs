using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;

namespace English.ThemeBase
{
	// Получение данных из таблицы Props
	//
	class tblProps
	{
		public const string NAME = "Name";
		public const string VALUE = "Value";
	}

	// Выборка данных из таблицы Props
	class cmdSelectProp : cmdSelect
	{
		// Приватный конструктор, такой объект не ожидается
		private cmdSelectProp()
		{
			// Задаем базовый текст запроса
			m_cmdBaseText = "SELECT " +
				"[Name], [Value] "+
				"FROM [Props] ";
			// Задаем дополнительный текст запроса
			m_cmdAddText = "";
		}

		// Считать запись
		public ArrayList Read()
		{
			return ReadObject() as ArrayList;
		}

		// Выполнить команду и инициализировать ридер полученной выборкой
		public override void Execute()
		{
			base.Execute();
		}

		// Перегружаемый метод прочтения всех полей
		protected override object ReadFields()
		{
			ArrayList _BaseRecord = new ArrayList();

			_BaseRecord.Add(this.m_reader.GetString(m_reader.GetOrdinal(tblProps.NAME)));
			_BaseRecord.Add(this.m_reader.GetString(m_reader.GetOrdinal(tblProps.VALUE)));

			return _BaseRecord;
			
		}

		public Hashtable GetInfo()
		{
			Hashtable h_ = new Hashtable();
			Execute();
			ArrayList a_ = null;
			while ((a_ = this.Read()) != null)
				if (!h_.Contains((String)a_[0])) h_.Add((String)a_[0], (String)a_[1]);
			return h_;
		}

		public static cmdSelectProp cmd = new cmdSelectProp();
	}
}
