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
			ArrayList prop = new ArrayList();

			prop.Add(this.m_reader.GetString(m_reader.GetOrdinal(tblProps.NAME)));
			prop.Add(this.m_reader.GetString(m_reader.GetOrdinal(tblProps.VALUE)));

			return prop;
			
		}

		public Hashtable GetInfo()
		{
			Hashtable props = new Hashtable();
			Execute();
			ArrayList prop = null;
			while ((prop = this.Read()) != null)
				if (!props.Contains((String)prop[0])) props.Add((String)prop[0], (String)prop[1]);
			return props;
		}

		public static cmdSelectProp cmd = new cmdSelectProp();
	}
}
