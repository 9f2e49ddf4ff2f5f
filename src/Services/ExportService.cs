/*
 * Builds a Word plan of one book with DocX. After the user confirms a file in a save dialog, it
 * writes a title and a table with name, genre and setting. Next come the book's text sections, a
 * block per character, the long synopsis, a block per scene and a block per note, and finally a
 * success message. The character, scene and note headings appear only when their collection is
 * non-empty, while the book's own sections are written even when empty. The book is fixed at
 * construction, and the three collections are passed to each Export call.
 */
using System.IO;
using Xceed.Words.NET;
using flakeStory.Models;
using Wpf.Ui.Controls;
using flakeStory.DTO;
using Microsoft.Win32;
using System.Collections.ObjectModel;

namespace flakeStory.Services
{
    public class ExportService
    {
        /// <summary>
        /// The book whose fields fill the title, the table and the text sections.
        /// </summary>
        private Book book;

        public ExportService(Book book)
        {
            this.book = book;
        }

        /// <summary>
        /// Each collection is read through Count and enumerated. An empty one just leaves out its
        /// heading and blocks.
        /// </summary>
        public void Export(ObservableCollection<CharacterDTO> characters, ObservableCollection<Scene> scenes, ObservableCollection<Note> notes)
        {
            var saveFile = new SaveFileDialog();
            saveFile.FileName = $"План книги {book.Name}";
            saveFile.DefaultExt = ".docx";
            saveFile.Filter = "Word (.docx)|*.docx";
            saveFile.RestoreDirectory = true;
            // ShowDialog returns a nullable bool. Only an explicit true proceeds; cancelling or
            // closing the dialog returns without writing anything.
            if (saveFile.ShowDialog() == true)
            {
                // The document is built in memory for the chosen path and is written out by the
                // Save call below.
                var document = DocX.Create(saveFile.FileName);
                document.InsertParagraph($"План книги {book.Name}").FontSize(18).Bold(true).Alignment = Xceed.Document.NET.Alignment.center;
                // Three rows by two columns: a bold label in column 0 and the book's value in
                // column 1.
                var sinopsisTable = document.AddTable(3, 2);
                sinopsisTable.Design = Xceed.Document.NET.TableDesign.TableGrid;
                sinopsisTable.Alignment = Xceed.Document.NET.Alignment.center;
                // Contents autofit sizes the columns to their text instead of spreading them
                // across the page.
                sinopsisTable.AutoFit = Xceed.Document.NET.AutoFit.Contents;
                sinopsisTable.Rows[0].Cells[0].Paragraphs[0].Append("Название").Bold();
                sinopsisTable.Rows[0].Cells[1].Paragraphs[0].Append(book.Name);
                sinopsisTable.Rows[1].Cells[0].Paragraphs[0].Append("Жанр").Bold();
                sinopsisTable.Rows[1].Cells[1].Paragraphs[0].Append(book.Genre);
                sinopsisTable.Rows[2].Cells[0].Paragraphs[0].Append("Сеттинг").Bold();
                sinopsisTable.Rows[2].Cells[1].Paragraphs[0].Append(book.Setting);
                // The table enters the document body only here, after every cell is filled, and it
                // sits after the title.
                document.InsertTable(sinopsisTable);
                document.InsertParagraph("Логлайн").FontSize(14).Bold(true).Alignment = Xceed.Document.NET.Alignment.center;
                // Alignment.both justifies body text, while headings are centered.
                document.InsertParagraph(book.Description).FontSize(12).Alignment = Xceed.Document.NET.Alignment.both;
                document.InsertParagraph("Аннотация").FontSize(14).Bold(true).Alignment = Xceed.Document.NET.Alignment.center;
                document.InsertParagraph(book.Annotation).FontSize(12).Alignment = Xceed.Document.NET.Alignment.both;
                document.InsertParagraph("Краткое описание сюжета").FontSize(14).Bold(true).Alignment = Xceed.Document.NET.Alignment.center;
                document.InsertParagraph(book.ShortSynopsis).FontSize(12).Alignment = Xceed.Document.NET.Alignment.both;
                document.InsertParagraph("Синопсис").FontSize(14).Bold(true).Alignment = Xceed.Document.NET.Alignment.center;
                document.InsertParagraph(book.Synopsis).FontSize(12).Alignment = Xceed.Document.NET.Alignment.both;
                // The characters come before the long synopsis, so the order runs from people to
                // plot details.
                if (characters.Count > 0)
                {
                    document.InsertParagraph("Персонажи").FontSize(14).Bold(true).Alignment = Xceed.Document.NET.Alignment.center;
                    foreach (var character in characters)
                    {
                        fillCharData(document, character);
                    }
                }
                // The long synopsis sits between characters and scenes and is written even when it
                // is empty.
                document.InsertParagraph("Сюжет (подробно)").FontSize(14).Bold(true).Alignment = Xceed.Document.NET.Alignment.center;
                document.InsertParagraph(book.LongSynopsis).FontSize(12).Alignment = Xceed.Document.NET.Alignment.both;
                if (scenes.Count > 0)
                {
                    document.InsertParagraph("Описание сцен").FontSize(14).Bold(true).Alignment = Xceed.Document.NET.Alignment.center;
                    foreach (var scene in scenes)
                    {
                        fillSceneData(document, scene);
                    }
                }
                if (notes.Count > 0)
                {
                    document.InsertParagraph("Заметки").FontSize(14).Bold(true).Alignment = Xceed.Document.NET.Alignment.center;
                    foreach (var note in notes)
                    {
                        fillNoteData(document, note);
                    }
                }

                document.Save("");
                var successDialog = new Wpf.Ui.Controls.MessageBox { Title = "Успешно", Content = "Документ успешно выгружен" };
                // ShowDialogAsync is not awaited, so Export returns while the message box is still
                // open.
                successDialog.ShowDialogAsync(true);
            }
        }
        /// <summary>
        /// A note becomes a bold left-aligned name followed by its justified text.
        /// </summary>
        private void fillNoteData(DocX document, Note note)
        {
            document.InsertParagraph(note.Name).FontSize(12).Bold(true).Alignment = Xceed.Document.NET.Alignment.left;
            document.InsertParagraph(note.NoteText).FontSize(12).Alignment = Xceed.Document.NET.Alignment.both;
        }
        /// <summary>
        /// A scene is laid out like a note: a bold name, then its justified description.
        /// </summary>
        private void fillSceneData(DocX document, Scene scene)
        {
            document.InsertParagraph(scene.Name).FontSize(12).Bold(true).Alignment = Xceed.Document.NET.Alignment.left;
            document.InsertParagraph(scene.Description).FontSize(12).Alignment = Xceed.Document.NET.Alignment.both;
        }
        /// <summary>
        /// Writes one character block: the name at size 15, then sections at size 13 for
        /// appearance, biography, personality and relationships. Each field line is a single
        /// paragraph made of a bold label with the value appended in italics.
        /// </summary>
        private void fillCharData(DocX document, CharacterDTO character)
        {
            document.InsertParagraph(character.Name).FontSize(15).Bold(true).Alignment = Xceed.Document.NET.Alignment.left;
            document.InsertParagraph("Основное описание").FontSize(13).Bold(true).Alignment = Xceed.Document.NET.Alignment.left;
            // Each formatting call applies to the text most recently inserted or appended. So Bold
            // here styles the label, and Italic after Append styles only the value.
            var constitution = document.InsertParagraph("Телосложение: ").FontSize(12).Bold(true);
            constitution.Alignment = Xceed.Document.NET.Alignment.left;
            // Appearance is dereferenced directly for each of its eight fields.
            constitution.Append(character.Appearance.Constitution).Italic();
            var growth = document.InsertParagraph("Рост: ").FontSize(12).Bold(true);
            growth.Alignment = Xceed.Document.NET.Alignment.left;
            growth.Append(character.Appearance.Growth).Italic();
            var face = document.InsertParagraph("Черты лица: ").FontSize(12).Bold(true);
            face.Alignment = Xceed.Document.NET.Alignment.left;
            face.Append(character.Appearance.Face).Italic();
            var hair = document.InsertParagraph("Волосы: ").FontSize(12).Bold(true);
            hair.Alignment = Xceed.Document.NET.Alignment.left;
            hair.Append(character.Appearance.Hairs).Italic();
            var age = document.InsertParagraph("Возраст: ").FontSize(12).Bold(true);
            age.Alignment = Xceed.Document.NET.Alignment.left;
            age.Append(character.Appearance.Age).Italic();
            var eyes = document.InsertParagraph("Глаза: ").FontSize(12).Bold(true);
            eyes.Alignment = Xceed.Document.NET.Alignment.left;
            eyes.Append(character.Appearance.Eyes).Italic();
            var race = document.InsertParagraph("Национальность/раса: ").FontSize(12).Bold(true);
            race.Alignment = Xceed.Document.NET.Alignment.left;
            race.Append(character.Appearance.Race).Italic();
            var features = document.InsertParagraph("Отличительные черты: ").FontSize(12).Bold(true);
            features.Alignment = Xceed.Document.NET.Alignment.left;
            features.Append(character.Appearance.DistinctiveFeatures).Italic();

            document.InsertParagraph("Предыстория").FontSize(13).Bold(true).Alignment = Xceed.Document.NET.Alignment.left;
            // The biography is a plain left-aligned paragraph without a label.
            document.InsertParagraph(character.Biography).FontSize(12).Alignment = Xceed.Document.NET.Alignment.left;

            document.InsertParagraph("Личность").FontSize(13).Bold(true).Alignment = Xceed.Document.NET.Alignment.left;
            var personalityCharacter = document.InsertParagraph("Характер: ").FontSize(12).Bold(true);
            personalityCharacter.Alignment = Xceed.Document.NET.Alignment.left;
            // Personality is dereferenced directly for each of its seven fields, in the same
            // label-then-value form as appearance.
            personalityCharacter.Append(character.Personality.Character).Italic();
            var personalityTarget = document.InsertParagraph("Основная цель: ").FontSize(12).Bold(true);
            personalityTarget.Alignment = Xceed.Document.NET.Alignment.left;
            personalityTarget.Append(character.Personality.Target).Italic();
            var personalityMotivation = document.InsertParagraph("Мотивация: ").FontSize(12).Bold(true);
            personalityMotivation.Alignment = Xceed.Document.NET.Alignment.left;
            personalityMotivation.Append(character.Personality.Motivation).Italic();
            var personalityConflict = document.InsertParagraph("Конфликт: ").FontSize(12).Bold(true);
            personalityConflict.Alignment = Xceed.Document.NET.Alignment.left;
            personalityConflict.Append(character.Personality.Conflict).Italic();
            var personalityFear = document.InsertParagraph("Страх: ").FontSize(12).Bold(true);
            personalityFear.Alignment = Xceed.Document.NET.Alignment.left;
            personalityFear.Append(character.Personality.Fear).Italic();
            var personalityHabits = document.InsertParagraph("Привычки: ").FontSize(12).Bold(true);
            personalityHabits.Alignment = Xceed.Document.NET.Alignment.left;
            personalityHabits.Append(character.Personality.Habits).Italic();
            var personalityGrowth = document.InsertParagraph("Развитие: ").FontSize(12).Bold(true);
            personalityGrowth.Alignment = Xceed.Document.NET.Alignment.left;
            personalityGrowth.Append(character.Personality.Growth).Italic();

            document.InsertParagraph("Взаимоотношения").FontSize(13).Bold(true).Alignment = Xceed.Document.NET.Alignment.left;
            // Each relationship becomes one line of the form "type к target", with "(взаимно)"
            // appended in italics when mutual. This depends on Type and ToCharacter being loaded,
            // which LoadRelationships does through Include.
            foreach (var relationship in character.Relationships)
            {
                var relation = document.InsertParagraph(relationship.Type.Name).FontSize(12).Bold(true);
                relation.Alignment = Xceed.Document.NET.Alignment.left;
                relation.Append(" к ");
                relation.Append(relationship.ToCharacter.Name);
                if (relationship.IsMutual)
                {
                    relation.Append("(взаимно)").Italic();
                }
            }

        }
    }
}
