/// <summary>
/// XmlNames class
/// </summary>
/// <remarks>
/// Назначение: Имена узлов и атрибутов разметки
/// </remarks>
namespace ExamLayout
{
    /// <summary>
    /// These names mirror the element and attribute names expected in a layout file. Renaming one
    /// here does not change what the loader reads, because the loader looks its names up elsewhere.
    /// </summary>
    internal class XmlNames
    {
        #region [ Переменные ]
        //Exam node
        internal const string ExamElement = "Exam";
        /// <summary>
        /// The exam node carries this as an attribute, even though the name ends in Element.
        /// </summary>
        internal const string ExamNameElement = "ExamName";

        //Layout node
        internal const string LayoutElement = "Layout";

        //LayoutElement node attributes
        internal const string SizeXElement = "SizeX";
        /// <summary>
        /// Width and height of a slot come from these two integer attributes.
        /// </summary>
        internal const string SizeYElement = "SizeY";
        internal const string PositionXElement = "PositionX";
        internal const string PositionYElement = "PositionY";
        /// <summary>
        /// Mirror is the horizontal flip and Flip is the vertical one. Both must be parseable as
        /// booleans.
        /// </summary>
        internal const string MirrorElement = "Mirror";
        internal const string FlipElement = "Flip";
        /// <summary>
        /// Unknown rotation text is read as zero degrees.
        /// </summary>
        internal const string RotationElement = "Rotation";
        #endregion

        #region [ Constructor ]
        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public XmlNames()
        {
        }
        #endregion
    }
}
