using w;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

/// <summary>
/// ExamDefinition class
/// </summary>
/// <remarks>
/// Назначение: Класс для чтения полей конфиг файла
/// </remarks>

namespace ExamLayout
{
    partial class ExamDefinition
    {
        //Название исследования
        private string name;
        //Список полей
        private List<LayoutItem> items = new List<LayoutItem>();

        /// <summary>
        /// Returns the exam name taken from the root element's attribute. It stays unset when that
        /// attribute is missing.
        /// </summary>
        public string GetName()
        {
            return name;
        }

        public void SetName(string value)
        {
            name = value;
        }

        //Список полей
        public List<LayoutItem> GetItems()
        {
            return items;
        }
        /// <summary>
        /// Replaces the whole list. LoadFromXml appends to whatever list this holds at that moment.
        /// </summary>
        public void SetItems(List<LayoutItem> value)
        {
            items = value;
        }

        #region [ Метод LoadFromXml ]

        /// <summary>
        /// Метод LoadFromXml
        /// </summary>
        /// <param name="fileName">Полный путь к xml-файлу</param>
        /// <returns></returns>
        internal static ExamDefinition LoadFromXml(string fileName)
        {
            // Attributes and layout slots are read into this instance, and it is returned only
            // after both steps succeed.
            ExamDefinition examDefinition = new ExamDefinition();
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading fetches no external DTDs or entities, so only the named
            // file itself is read.
            doc.XmlResolver = null;
            doc.Load(fileName);

            //Чтение атрибута исследования
            ReadExamAttributes(doc, examDefinition);

            //Чтение полей профиля
            ReadLayoutElements(doc, examDefinition);

            // Any parse error thrown above propagates out of this method, and no partially filled
            // definition is returned.
            return examDefinition;
        }
        #endregion

        #region [ Метод ReadLayoutElements ]

        /// <summary>
        /// Метод ReadLayoutElements
        /// </summary>
        /// <param name="doc">XML-документ</param>
        /// <param name="examDefinition">Главный класс</param>
        private static void ReadLayoutElements(XmlDocument doc, ExamDefinition examDefinition)
        {
            //Выборка полей
            XmlNode layoutNode = doc.DocumentElement.SelectSingleNode(ResourceStrings.bfv(10206));

            //Есть ли в разметке поля
            if (layoutNode == null || !layoutNode.HasChildNodes) 
                return;

            //Перебор полей
            foreach (XmlNode elementNode in layoutNode.ChildNodes)
            {
                //Чтение поля
                if (elementNode.NodeType == XmlNodeType.Element) // a comment among the slots is no slot
                    ReadLayoutElement(doc, elementNode, examDefinition);
            }
        }
        #endregion

        #region [ Метод ReadLayoutElement ]
        /// <summary>
        /// [ Метод ReadLayoutElement ]
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="elementNode"></param>
        /// <param name="examDefinition"></param>
        private static void ReadLayoutElement(XmlDocument doc, XmlNode elementNode, ExamDefinition examDefinition)
        {
            //Поле
            LayoutItem item = null;

            //Чтение опций
            string positionX = elementNode.Attributes[ResourceStrings.bfv(10262)].Value.Trim(); //X
            // Every attribute is required. A missing one makes the indexer return null, and the
            // Value access then throws.
            string positionY = elementNode.Attributes[ResourceStrings.bfv(10284)].Value.Trim(); //Y
            string mirror = elementNode.Attributes[ResourceStrings.bfv(10306)].Value.Trim(); //HorFlip
            string flip = elementNode.Attributes[ResourceStrings.bfv(10322)].Value.Trim(); //VertFlip

            // The values are trimmed, so surrounding whitespace in the XML does not break the int
            // and bool parsing below.
            string width = elementNode.Attributes[ResourceStrings.bfv(10234)].Value.Trim(); //Width size
            string height = elementNode.Attributes[ResourceStrings.bfv(10248)].Value.Trim(); //Height size
            string rotation = elementNode.Attributes[ResourceStrings.bfv(10334)].Value.Trim(); //Rotate

            //Определение типа поля макета
            switch (elementNode.Name)
            {

                //Добавление нового поля.
                default:
                    // Only a default case exists, so every child element becomes a slot named
                    // after its element name, whatever that name is.
                    item = new LayoutItem(elementNode.Name);
                    break;
            }

            // int.Parse throws on empty or non-numeric text and on values outside the Int32 range.
            item.SetSize(new Size(int.Parse(width), int.Parse(height)));
            item.SetPosition(new Point(int.Parse(positionX), int.Parse(positionY)));
            // bool.Parse accepts only "True" or "False", in any case. Anything else, such as "1",
            // throws.
            item.Mirror = bool.Parse(mirror);
            item.Flip = bool.Parse(flip);
            item.SetRotation(ParseRotation(rotation));
            // Slots are appended in document order, so the list order follows the order of the
            // child elements in the file.
            examDefinition.GetItems().Add(item);
        }
        #endregion

        /// <summary>
        /// Only two recognised strings map to 90 and 180 degrees. Any other value, including an
        /// empty one, falls back to no rotation instead of failing.
        /// </summary>
        private static LayoutItem.RotationAngle ParseRotation(string value)
        {
            if (value == ResourceStrings.bfv(10354))
                return LayoutItem.RotationAngle.Rotate90;
            if (value == ResourceStrings.bfv(10362))
                return LayoutItem.RotationAngle.Rotate180;
            return LayoutItem.RotationAngle.Rotate0;
        }

        #region [ Метод ReadExamAttributes ]

        /// <summary>
        /// Метод чтения атрибутов.
        /// </summary>
        /// <param name="doc">XML-документ</param>
        /// <param name="examDefinition">Экземпляр класса ExamDefinition</param>
        private static void ReadExamAttributes(XmlDocument doc, ExamDefinition examDefinition)
        {
            // The exam node is required, because a null result from SelectSingleNode throws here.
            // The name attribute on it is optional.
            XmlAttribute attribute = doc.DocumentElement.SelectSingleNode(ResourceStrings.bfv(10372)).Attributes[ResourceStrings.bfv(10386)];
            if (attribute != null)
                examDefinition.SetName(attribute.Value);
        }
        #endregion
    }
}
