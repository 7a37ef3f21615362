using System.IO;

namespace ValsaTo.Core.Models.LargeFiles
{
    /// <summary>Класс элемента списка больших файлов</summary>
    internal sealed class LargeFilesListItem
    {
        /// <summary>Значение поля выбора строки</summary>
        public bool Checked { get; set; }

        /// <summary>Значение поля размера файла</summary>
        public ulong FileSize { get; set; }

        /// <summary>Значение поля пути к файлу</summary>
        public string FilePath { get; set; }

        /// <summary>Значение поля процентов файла в списке</summary>
        public double Percentage { get; set; }

        /// <summary>Атрибуты файла</summary>
        public FileAttributes Attributes { get; set; }
    }
}
