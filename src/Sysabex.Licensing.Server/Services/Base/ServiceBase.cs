/*
 * Gives services access to the thread's current session and its tables, and converts description
 * texts to and from their transfer form. ToDescriptionInfo copies the stored texts that the
 * language filter accepts. UpdateTexts merges requested texts into a stored collection by language
 * symbol.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Sysabex.Common.LinqToSql.Session.Core;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Repository;
using Sysabex.Licensing.Server.Services.Dto.Common;

namespace Sysabex.Licensing.Server.Services.Base
{
    /// <summary>
    /// Base of the services: they work on the thread's current session.
    /// </summary>
    public abstract class ServiceBase
    {
        protected ISession Session
        {
            get { return SessionFactory.CurrentSession; }
        }

        protected DbSet<T> Source<T>() where T : class
        {
            return Session.GetDataSource<T>();
        }

        protected static DescriptionInfo ToDescriptionInfo(IEnumerable<DescriptionText> texts, LangFilterInfo langFilter)
        {
            return new DescriptionInfo
            {
                Texts = texts.Where(t => langFilter == null || langFilter.Accepts(t.LanguageSymbol))
                    .Select(t => new DescriptionTextInfo { LanguageSymbol = t.LanguageSymbol, Text = t.Text })
                    .ToList()
            };
        }

        /// <summary>
        /// Each requested text replaces its language's text; stored languages missing from the request
        /// are removed when removeNotExistngLanguages is true.
        /// </summary>
        protected static void UpdateTexts(ICollection<DescriptionText> texts, DescriptionInfo description, bool removeNotExistngLanguages)
        {
            // A null description counts as an empty request. With removeNotExistngLanguages set it
            // removes all stored texts; without it nothing changes.
            var requested = description == null ? new List<DescriptionTextInfo>() : description.Texts;
            if (removeNotExistngLanguages)
            {
                // ToList takes a snapshot first, so the collection is not changed while it is
                // being enumerated.
                foreach (var text in texts.Where(t => requested.All(r => r.LanguageSymbol != t.LanguageSymbol)).ToList())
                    texts.Remove(text);
            }
            foreach (var req in requested)
            {
                // If the request has two texts with the same symbol, the second finds the text the
                // first created or updated and overwrites it, so the last one wins. If stored
                // texts repeat a symbol, only the first of them is updated.
                var text = texts.FirstOrDefault(t => t.LanguageSymbol == req.LanguageSymbol);
                if (text == null)
                    texts.Add(text = new DescriptionText { LanguageSymbol = req.LanguageSymbol });
                text.Text = req.Text;
            }
        }
    }
}
