/*
 * Stores one layout slot's name, size, position, mirror and flip flags and rotation, each in a
 * field reached through a getter/setter pair or a property that assigns without any checks.
 */
using System.Drawing;

/// <summary>
/// LayoutItem class
/// </summary>
/// <remarks>
/// Назначение: Класс для хранения элементов конфигурации снимка
/// </remarks>
namespace ExamLayout
{
    internal partial class LayoutItem
    {
        //Имя снимка
        private string name;
        //Размер элемента макета
        protected Size Size;
        //Координаты элемента макета
        protected Point Position;
        //Отразить по горизонтали
        protected bool MirrorEnabled;
        //Отразить по вертикали
        protected bool FlipEnabled;
        //Угол поворота
        protected RotationAngle Rotation;

        /// <summary>
        /// Only three angles exist; as the first member, Rotate0 is the default value a new item's
        /// Rotation holds.
        /// </summary>
        internal enum RotationAngle
        {
            Rotate0,
            Rotate90,
            Rotate180
        }

        /// <summary>
        /// Sets only the name, so until the setters run the size and position are zero, both flags
        /// are false and the rotation is Rotate0.
        /// </summary>
        public LayoutItem(string name)
        {
            this.name = name;
        }

        public string GetName()
        {
            return name;
        }
        public void SetName(string value)
        {
            name = value;
        }
        public Size GetSize()
        {
            return Size;
        }
        public void SetSize(Size value)
        {
            Size = value;
        }
        public Point GetPosition()
        {
            return Position;
        }
        public void SetPosition(Point value)
        {
            Position = value;
        }
        /// <summary>
        /// Mirror and Flip are properties over the protected flags, while the other values use
        /// method pairs.
        /// </summary>
        public bool Mirror
        {
            get { return MirrorEnabled; }
            set { MirrorEnabled = value; }
        }
        public bool Flip
        {
            get { return FlipEnabled; }
            set { FlipEnabled = value; }
        }
        public RotationAngle GetRotation()
        {
            return Rotation;
        }
        public void SetRotation(RotationAngle value)
        {
            Rotation = value;
        }
    }
}
