/*
 * Plain entity for a character, linked to its book through BookId and the Book navigation
 * property.
 */
namespace flakeStory.Models;

public class Character
{
    public int Id { get; set; }
    public required string Name { get; set; }
    public string? Description { get; set; }
    public string? Appearance { get; set; }
    public string? Personality { get; set; }
    public string? Biography { get; set; }
    public int BookId { get; set; }
    public Book? Book { get; set; }
}
