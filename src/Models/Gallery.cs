namespace flakeStory.Models;

/// <summary>
/// A picture attached to any entity. ModelType and ModelId together identify the owner, with no
/// foreign key.
/// </summary>
public class Gallery
{

    /// <summary>
    /// Идентификатор картики
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Тип сущности 
    /// </summary>
    public required string ModelType { get; set; }

    /// <summary>
    /// Идентификатор сущности, с которой связана картинка
    /// </summary>
    public int ModelId { get; set; }

    /// <summary>
    /// Путь к картинке
    /// </summary>
    public required string Path { get; set; }

    /// <summary>
    /// Описание картинки
    /// </summary>
    public string? Description { get; set; }
}
