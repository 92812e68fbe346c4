namespace FENLAVIA.Extensions.Controls
{
    /// <summary>
    /// The numeric values are explicit, so code that stores or compares them depends on this order.
    /// </summary>
    public enum TypesMessages
    {
        Information = 0, //информация или простое сообщение
        Warnings = 1,    //Предупреждение
        Error = 2,       //Отсшибка
        Help = 3,        //Показать окно помощи
        Success = 4      //Успешное действие
    }
}
