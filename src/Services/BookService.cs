/*
 * Keeps an observable list of books loaded from the database, most recently updated first, and
 * writes a book back to the database when one of its properties changes. SaveBookData is attached
 * to PropertyChanged on each loaded or newly created book. LoadBooks detaches it from the old
 * items before clearing them, so a reload leaves no handlers on the discarded objects. Completed
 * books are left out unless SetWithCompleted(true) has been called. Each operation opens and
 * disposes its own context from the factory.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using flakeStory.Models;
using flakeStory.Pages;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace flakeStory.Services
{
    public partial class BookService : ObservableObject
    {
        [ObservableProperty]
        private ObservableCollection<Book> _books = [];

        private readonly IDbContextFactory<FlakeContext> dbContextFactory;
        /// <summary>
        /// When false, LoadBooks drops books whose IsCompleted is true.
        /// </summary>
        private bool withCompleted = false;
        /// <summary>
        /// Reentrancy guard. SaveBookData assigns UpdatedAt, and if that assignment raises
        /// PropertyChanged on the book, the nested call sees the flag and returns instead of
        /// starting a second save.
        /// </summary>
        private bool isSavingBookData = false;
        public BookService(IDbContextFactory<FlakeContext> dbContextFactory)
        {
            this.dbContextFactory = dbContextFactory;
            LoadBooks();
        }
        public void LoadBooks()
        {
            if (Books.Count > 0)
            {
                foreach (Book book in Books)
                {
                    book.PropertyChanged -= SaveBookData;
                }
                Books.Clear();
            }
            using var dbContext = dbContextFactory.CreateDbContext();
            // AsNoTracking is used because the context is disposed when the method ends.
            // SaveBookData later attaches a book to a fresh context by marking it Modified.
            IQueryable<Book> booksFromDb = dbContext.Books.AsNoTracking().Include(i => i.Characters);
            if(withCompleted == false)
            {
                booksFromDb = booksFromDb.Where(i => i.IsCompleted == false);
            }
            // ToList runs the query while the context is still alive, and the sort puts the newest
            // UpdatedAt first.
            foreach (Book item in booksFromDb.OrderByDescending(i => i.UpdatedAt).ToList())
            {
                item.PropertyChanged += SaveBookData;
                Books.Add(item);
            }
        }
        public void SetWithCompleted(bool newValue)
        {
            withCompleted = newValue;
            LoadBooks();
        }
        private void SaveBookData(object? sender, PropertyChangedEventArgs e)
        {
            if (isSavingBookData || sender is not Book book) { return; }
            try
            {
                isSavingBookData = true;
                book.UpdatedAt = DateTime.Now;
                using var dbContext = dbContextFactory.CreateDbContext();
                // Setting the state to Modified attaches the detached book and writes all of its
                // columns, not only the property that changed.
                dbContext.Entry(book).State = EntityState.Modified;
                dbContext.SaveChanges();
            }
            finally
            {
                // The finally block resets the flag even when SaveChanges throws, so later edits
                // still get saved.
                isSavingBookData = false;
            }
        }
        internal Book CreateNewBook()
        {
            var book = new Book() { UpdatedAt = DateTime.Now };
            using var dbContext = dbContextFactory.CreateDbContext();
            dbContext.Books.Add(book);
            dbContext.SaveChanges();
            // The new book is not added to Books. The caller receives it with the save handler
            // already attached.
            book.PropertyChanged += SaveBookData;
            return book;
        }
    }
}
