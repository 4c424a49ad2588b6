namespace Core.Controls
{
	/// <summary>
	/// Устанавливает направление текста справа-налево.
	/// </summary>
	public enum RightToLeft
	{
		/// <summary>
		/// Текст написан слева-направо.
		/// </summary>
		No,

		/// <summary>
		/// Текст написан справа-налево.
		/// </summary>
		Yes,

		/// <summary>
		/// Наследует от родительского объекта или значения по умолчанию.
		/// </summary>
		Inherit
	}
}
