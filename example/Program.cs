/*
 * Loads the field file named by the first argument. It prints each entity's non-empty scripts
 * event by event, then every text with its line breaks shown as \n. Given four arguments, it
 * replaces one text, writes the texts back into the field and saves the field to the path given
 * last.
 */
using System;
using System.Collections.Generic;
using soldier;

namespace soldier.Example
{
    /// <summary>
    /// Prints a field's entities, their scripts' events and the field's texts;
    /// given a text index, a new text and an output path, sets that text and saves the field there.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] p_args)
        {
            // Two or three arguments are refused too, because an edit needs the text index, the
            // new text and the output path together.
            if (p_args.Length != 1 && p_args.Length != 4)
            {
                Console.WriteLine("usage: example FIELD.DAT [text-index new-text output.DAT]");
                return 1;
            }

            CFieldManager l_field = new CFieldManager();
            l_field.LoadFromFile(p_args[0], false);

            foreach (CFieldEntity l_entity in l_field.Entities)
            {
                // Trailing NUL characters pad the name, and they are dropped before printing.
                Console.WriteLine("Entity " + l_entity.Name.TrimEnd('\0'));
                for (int i = 0; i < l_entity.Scripts.Length; i++)
                {
                    if (l_entity.Scripts[i].Count == 0) continue;
                    Console.WriteLine("  Script " + i);
                    foreach (FF7EventObject l_event in l_entity.Scripts[i])
                        Console.WriteLine("    " + l_event);
                }
            }

            List<string> l_texts = l_field.GetMessages();
            for (int i = 0; i < l_texts.Count; i++)
                Console.WriteLine("Text " + i + ": " + l_texts[i].Replace("\n", "\\n"));

            if (p_args.Length == 4)
            {
                // Literal \n sequences in the new text become real line breaks, the reverse of the
                // escaping used when printing, so a text copied from the listing can be given back
                // unchanged.
                l_texts[int.Parse(p_args[1])] = p_args[2].Replace("\\n", "\n");
                l_field.SetMessages(l_texts);
                l_field.SaveScriptInFile(p_args[3]);
                Console.WriteLine("Saved " + p_args[3]);
            }
            return 0;
        }
    }
}
