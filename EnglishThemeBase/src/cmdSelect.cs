using System;
using System.Data.OleDb;

namespace English.ThemeBase
{
	// Для Select
	//
	internal class cmdSelect : cmdAccess
	{
		// Текст базового запроса
		protected string m_cmdBaseText = "";
		protected string m_cmdAddText = "";

		public cmdSelect()
		{
		}

		public override void Dispose()
		{
			this.m_cmd.Dispose();
			base.Dispose();
		}
		// Выполнить команду и инициализировать ридер полученной выборкой
		// Ридер должен быть закрыт
		public virtual void Execute()
		{
			// With no open connection nothing runs and the previous reader stays in place.
			try
			{
				// На случай если команду выполняют не на том соединении
				if (this.WrongConnection())
					return;

				this.m_cmd.CommandText  = m_cmdBaseText + m_cmdAddText;
				// Cleared before running, so the added text applies to one execution only, even if
				// it fails.
				m_cmdAddText = "";
				// Изначально ридер не установлен на запись
				this.m_reader = this.m_cmd.ExecuteReader();
			}
			catch (Exception)
			{
				ReleaseReader();
				throw new Exception("ERROR");
			}
		}
		// Прочитать следующий объект
		// После чтения объекта ридер будет позиционирован на следующую запись
		// null = конец выборки
		protected virtual object ReadObject()
		{
			try
			{
				if (this.m_reader == null)
					return null;

				CheckReader();

				// Если есть еще данные
				// Такая схема получения объекта позволяет
				// обрабатывать исключения в этом участке кода
				if (this.m_reader.Read())
				{
					try
					{
						return ReadFields();
					}
					catch (Exception)
					{
						ReleaseReader();
						throw new Exception("ERROR");
					}
				}
			}
			catch (Exception ex)
			{
				ReleaseReader();
				// Errors from ReadFields arrive here as "ERROR" and are wrapped again; the message
				// carries the inner exception's full text.
				throw new Exception(ex.ToString());
			}
			ReleaseReader();
			return null;
		}

		// Перегружаемый метод прочтения всех полей
		protected virtual object ReadFields()
		{
			return null;
		}
	}
}
