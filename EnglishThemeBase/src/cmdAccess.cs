using System;
using System.Data;
using System.Data.OleDb;

namespace English.ThemeBase
{
	// Для доступа к базе данных
	// Различные перегружаемые классы используются для упрощения разработки
	// и модификации
	//
	internal class cmdAccess : IDisposable
	{
		// Команда БД
		protected IDbCommand m_cmd;
		// Ридер БД
		protected IDataReader m_reader;

		protected cmdAccess()
		{
			m_cmd = new OleDbCommand();
			m_cmd.CommandType = CommandType.Text;
		}

		/// <summary>
		/// A null connection is ignored and the previous one is kept.
		/// </summary>
		protected void SetConnection(IDbConnection connection)
		{
			if (connection == null)
				return;

			if (m_cmd.Connection != connection)
				m_cmd.Connection = connection;

			// The command keeps the new connection even when this throws.
			if (m_cmd.Connection.State != ConnectionState.Open)
				throw new Exception("ERROR");
		}

		// Отпускание ридера. Ридер закрывается
		public virtual void ReleaseReader()
		{
			if (m_reader != null)
				m_reader.Close();
		}
		// Проверка ридера
		protected void CheckReader()
		{
		}

		public bool WrongConnection()
		{
			if (m_cmd.Connection == null)
				return true;
			if (m_cmd.Connection.State != ConnectionState.Open)
				return true;
			return false;
		}

		/// <summary>
		/// Does nothing here; cmdSelect disposes the command.
		/// </summary>
		public virtual void Dispose()
		{
		}
	}
}
