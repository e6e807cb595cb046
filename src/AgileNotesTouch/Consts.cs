/*
 * Holds the Russian user-interface text as public static strings. Menus, dialogs and message boxes
 * read these strings directly. The file manager uses the message strings as text and captions for
 * its warnings, confirmations and prompts. The fields are static but not readonly or const, so any
 * code may reassign one, and every later reader sees the new text.
 */
namespace AgileNotesTouch
{
	/// <summary>
	/// The class has no instance state, so the public constructor makes an object that holds
	/// nothing.
	/// </summary>
	class Consts
	{
		public Consts()
		{}
	
		
		public static string sBuild = "3.02";
		public static string sAuthor = "Alex Example";


		//Menu
		public static string sMenu = "Меню";
		/// <summary>
		/// The short labels from here to the zoom and undo entries are separate from the longer
		/// menu texts further down, so changing one text does not change its counterpart.
		/// </summary>
		public static string sSetHome = "Сохр. путь";
		public static string sExit = "Выход";
		public static string sAbout = "О программе";
		public static string sConfiguration = "Настройки";
		public static string sHome = "Домой";

		/// <summary>
		/// These labels name file operations; each has a longer counterpart in the sFEMnu group
		/// below.
		/// </summary>
		public static string sTools = "Операции";
		public static string sNewDoc = "Новый Файл";
		public static string sOpenDoc = "Открыть";
		public static string sEditor = "Редактор";
		public static string sCopy = "Скопировать";
		public static string sCut = "Вырезать";
		public static string sPaste = "Вставить";
		public static string sNewFolder = "Новая папка";
		public static string sRename = "Переимен.";
		public static string sDelete = "Удалить";

		/// <summary>
		/// Labels for text formatting, colours, zoom and undo in the editor.
		/// </summary>
		public static string sFormatTools = "Шрифт";
		public static string sSave = "Сохранить";
		public static string sSaveAs = "Новое имя";
		public static string sEditorTools = "Инструменты";
		public static string sFileManager = "Файлы";

		public static string sBold         = "Жирный";
		public static string sItalic       = "Наклонный";
		public static string sUnderline    = "Подчёрк.";
		public static string sStrikeout    = "Зачёрк.";
		public static string sBullet		= "Пункты";
		public static string sBlue		= "Синий";
		public static string sGreen		= "Зеленый";
		public static string sRed			= "Красный";
		public static string sBlack		= "Чёрный";
		public static string sNoZoom		= "Норма";
		public static string sZoomIn   = "Увеличить";
		public static string sZoomOut  = "Уменьшить";
		public static string sRedo         = "Вернуть";
		public static string sUndo         = "Отменить";


		//MessageBox
		public static string sDemo = "Это ДЕМО-ВЕРСИЯ. Для того, чтобы иметь возможность сохранять файлы, приобретите ПОЛНУЮ версию продукта.";

		/// <summary>
		/// The menu texts partly repeat earlier labels, such as the menu, about, home and exit
		/// entries, but with longer wording.
		/// </summary>
		public static string sMnuMain			= "Меню";
		public static string sMnuAbout			= "О программе";
		public static string sMnuSite			= "AgileNotes в Internet (online)";
		public static string sMnuSiteFAQ		= "AgileNotes FAQ (online)";
		public static string sMnuSetHome		= "Установить домашнюю папку";
		public static string sMnuGoHome         = "Домой";
		public static string sMnuExit			= "Выход";

		
		/// <summary>
		/// These labels cover the file operations that the file manager's copy, cut, paste, new
		/// folder, rename and delete handlers carry out.
		/// </summary>
		public static string sFEMnuCopy			= "Копировать";
		public static string sFEMnuCut			= "Вырезать";
		public static string sFEMnuPaste		= "Вставить";
		public static string sFEMnuNewFolder	= "Создать папку";
		public static string sFEMnuRename		= "Переименовать";
		public static string sFEMnuDelete		= "Удалить";

		
		/// <summary>
		/// Each format label pairs with a note two lines later by position. The .pwi note says that
		/// formatting and drawings are kept, the .rtf note says that drawings are lost, and the
		/// .txt note says that only text is kept.
		/// </summary>
		public static string sSavePWI			= ".pwi (Pocket Notes)";
		public static string sSaveRTF			= ".rtf (Rich Text)";
		public static string sSaveTXT			= ".txt (Plain Text)";
		public static string sSavePWInote		= "Все параметры форматирования текста и рисунков буду успешно сохранены.";
		public static string sSaveRTFnote		= "Все рисунки будут потеряны.";
		public static string sSaveTXTnote		= "Сохраняется только текст. Все параметры форматирования и рисунки будут потеряны.";
		public static string sHomeSite    = "http://www.notes-vendor.example";
		public static string sHomeSiteFAQ		= "http://www.notes-vendor.example/faq.html";

		/// <summary>
		/// FileListExplorer uses sWarning as the caption for its error boxes. It uses sAttention
		/// only for the delete confirmation.
		/// </summary>
		public static string sWarning             =  "Предупреждение";
		public static string sAttention           =  "Внимание";
		/// <summary>
		/// The paste handler shows this when the file recorded by Copy or Cut no longer exists.
		/// </summary>
		public static string sCantOpenFile        =  "Не могу открыть файл! Проверьте, не открыт ли он уже или перемещен в другой программе.";
		/// <summary>
		/// The paste handler shows this when the destination path equals the source, meaning the
		/// paste is into the same folder.
		/// </summary>
		public static string sFileCantBeCopied    =  "Файл не может быть скопирован с тем же именем";
		/// <summary>
		/// The paste handler asks this with Yes/No buttons and No as the default. It deletes the
		/// existing file only on Yes.
		/// </summary>
		public static string sFileExists_OverwriteIt = "Файл с таким именем уже существует. Хотите заменить его новым?";
		public static string sNewFolderName       =  "Имя новой папки:";
		public static string sFolderAlreadyExists =  "Папка с таким именем уже существует.";
		/// <summary>
		/// The rename callback picks this text or the next one by whether the selected item is a
		/// folder.
		/// </summary>
		public static string sFolderCantBeRenamed =  "Папка с таким именем уже существует, введите другое имя.";
		public static string sFileCantBeRenamed   =  "Файл с таким именем уже существует, введите другое имя.";
		public static string sNewNameToRename	  =  "Новое имя:";
		/// <summary>
		/// The text ends with a space because the delete handler appends the item name and then "
		/// ?".
		/// </summary>
		public static string sToDelete            =  "Вы действительно хотите удалить ";
		/// <summary>
		/// The delete handler shows this for any exception thrown while deleting or refilling the
		/// list.
		/// </summary>
		public static string sCantDelete          =  "Невозможно выполнить операцию удаления. Недостаточно прав, объект был удален или открыт в другом приложении.";
		public static string sCancel              =  "Отмена";
		public static string sOK                  =  "OK";
		public static string sFileWasModified_ToSave = "Файл был модифицирован, сохранить изменения?";
		public static string sCantOverwriteFile   =  "Не могу перезаписать файл.";
		public static string sFileNameCantBeEmpty =  "Имя файла не може быть пустым.";
		public static string sNewFileName         = "Имя файла для сохранения документа";
		public static string sCurrentFolderIsRoot =  "Выбранная папка уже является домашней по-умолчанию.";
		/// <summary>
		/// The text ends with a line break, so anything appended to it starts on a new line.
		/// </summary>
		public static string sSetCurrentFolderAsRoot = "Установить текущую папку как домашнюю вместо\n";
		public static string sEmpty               =  "";
		public static string sAboutTitle           = "AgileNotes Touch";
		public static string sAboutText			  = "AgileNotes Touch 3.0\nFREEWARE\n(Russian build 3.02)\nВсе права защищены © Алекс Пример (Notes Vendor), 2006-2010.\nwww.notes-vendor.example";

    }
}
