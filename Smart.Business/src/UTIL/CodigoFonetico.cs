/*
 * Turns a person's name into an uppercase key by rewriting its spelling with letter-by-letter
 * sound rules. AplicarRegrasFoneticas first runs four string passes in a fixed order. PreparaNome
 * uppercases the name and strips accents, punctuation, suffixes such as FILHO and particles such
 * as DOS. TabelaNomes swaps a listed first-name spelling for a set one, RemoverLetrasContiguas
 * collapses repeated characters, and PrimeiroEUltimoNome keeps only the first and last words. The
 * method then walks the string a character at a time; the TrataLetra helper for each letter
 * returns an edited copy and moves the shared cursor by ref. The class has no fields, so all state
 * lives inside each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Business.UTIL
{
    public static class CodigoFonetico
    {
        /// <summary>
        /// Returns the keyed form of _nome. On each pass it reads the current letter, its
        /// neighbours and four position flags, drops a duplicated next character, and hands the
        /// string and cursor to the helper for that letter. Helpers insert and delete characters
        /// and move the cursor, so one letter can be examined several times and inserted letters
        /// are examined too. The length of the output is therefore not tied to the length of the
        /// input.
        /// </summary>
        public static string AplicarRegrasFoneticas(string _nome)
        {
            // Null and empty input return an empty string. Whitespace-only input passes this test,
            // but Trim empties it and the four preparation passes keep it empty, so the loop never
            // runs and the result is empty as well.
            if (String.IsNullOrEmpty(_nome))
            {
                return String.Empty;
            }

            string letra1;
            string letra2;
            string letra3;
            string letraAnterior;
            int ponteiro;

            bool lVogal;
            bool lMuda;
            bool lPenultima;
            bool lAntepenultima;
            bool lEntreVC;

            // TabelaNomes compares the first word against uppercase entries, so it must run after
            // PreparaNome has applied ToUpper. Traced example: JOSÉ DA SILVA FILHO becomes JOSE
            // SILVA plus one trailing space after PreparaNome. TabelaNomes then adds doubled
            // spaces, RemoverLetrasContiguas removes them, and PrimeiroEUltimoNome keeps both
            // words, so the loop starts with JOSE SILVA followed by one space.
            string nome = PreparaNome(_nome.Trim());
            nome = TabelaNomes(nome);
            nome = RemoverLetrasContiguas(nome);
            nome = PrimeiroEUltimoNome(nome);

            // comprimento is kept in step with some of the length changes: it drops by one for
            // each duplicate removed below and grows when TrataLetraS or TrataLetraX insert text.
            int comprimento = nome.Length;

            // ponteiro is 1-based and indexes the character after the current one. Each
            // TrataLetra* helper edits nome at index ponteiro, which is the letter after the one
            // being examined, and moves ponteiro by ref to skip or revisit characters. The loop
            // bound is nome.Length, read again on every pass, so it follows every helper that
            // grows or shrinks the string.
            for (ponteiro = 1; ponteiro < nome.Length; ponteiro++)
            {
                // posicao is the zero-based index of letra1. At index 0 there is no previous
                // character, so letraAnterior repeats the letter itself. Helpers that test
                // letraAnterior for a space therefore treat the first letter of the string
                // differently from the first letter of the second word.
                int posicao = ponteiro - 1;
                letraAnterior = (posicao > 0) ? nome[posicao - 1].ToString() : nome[posicao].ToString();
                letra1 = nome[posicao].ToString();
                // At loop entry posicao + 1 equals ponteiro, which is below nome.Length, so letra2
                // holds a real character. letra3 is empty when letra2 is the last character. An
                // empty letra3 makes tests such as "EIY".Contains(letra3) true, because
                // String.Contains returns true for an empty argument.
                letra2 = posicao + 1 < nome.Length ? nome[posicao + 1].ToString() : "";
                letra3 = posicao + 2 < nome.Length ? nome[posicao + 2].ToString() : "";
                // All the flags describe the string as it was before this pass edits it.
                // VerificarVogal counts Y as a vowel and IsLetraMuda accepts L, R and H. Together
                // they split letra2 into a vowel, one of L, R or H, or anything else (another
                // consonant, a space or a digit).
                lVogal = VerificarVogal(letra2);
                lMuda = IsLetraMuda(letra2);
                // lPenultima is true when the character after letra2 is a space, or near the end
                // of the string when letra2 is a letter; either way letra1 is next-to-last in its
                // word. In JOSE SILVA with its trailing space, the S at index 2 qualifies because
                // index 4 is a space. lAntepenultima runs the same test one character further on,
                // so the O at index 1 qualifies.
                lPenultima = VerificarPenultimaLetra(nome, letra2, ponteiro);
                lAntepenultima = VerificarAntepenultimaLetra(nome, letra3, ponteiro);
                lEntreVC = VerificarEntreVogalEConsoante(nome, letraAnterior, letra2, ponteiro);

                // Trata letras repetidas
                if (letra1 == letra2)
                {

                    // Drops the second copy, which sits at ponteiro. letra1 to letra3 and the
                    // flags were read before the drop, so the switch below still uses the old
                    // neighbours. RemoverLetrasContiguas has already collapsed runs, so any pair
                    // found here was created by an earlier helper's edit.
                    nome = nome.Substring(0, ponteiro) + nome.Substring(ponteiro + 1);
                    comprimento--;

                }

                // Trata letras de acordo com as regras fonéticas
                switch (letra1)
                {
                    // Only the uppercase letters A to Z have cases. The space between the two
                    // words, digits and any other character go through the pass unchanged.
                    case "A":
                        nome = TrataLetraA(nome, letra2, letra3);
                        break;
                    case "B":
                        nome = TrataLetraB(nome, letra2, ref ponteiro, lVogal, lMuda);
                        break;
                    case "C":
                        nome = TrataLetraC(nome, letra2, letra3, ref ponteiro, lVogal, lMuda);
                        break;
                    case "D":
                        nome = TrataLetraD(nome, letra2, ref ponteiro, lVogal, lMuda);
                        break;
                    case "E":
                        nome = TrataLetraE(nome, letra2, letra3, ref ponteiro, lPenultima, lAntepenultima);
                        break;
                    case "F":
                        nome = TrataLetraF(nome, letra2, letra3, ref ponteiro, lVogal, lMuda);
                        break;
                    case "G":
                        nome = TrataLetraG(nome, letra2, letra3, ref ponteiro, lVogal, lMuda);
                        break;
                    case "H":
                        nome = TrataLetraH(nome, ref ponteiro);
                        break;
                    case "I":
                        nome = TrataLetraI(nome, letra2, lPenultima, ref ponteiro);
                        break;
                    case "J":
                        nome = TrataLetraJ(nome, ref ponteiro, letra2, letra3, lVogal, lMuda);
                        break;
                    case "K":
                        nome = TrataLetraK(nome, letra2, ref ponteiro, lVogal, lMuda);
                        break;
                    case "L":
                        nome = TrataLetraL(nome, ref ponteiro, letra2, lEntreVC);
                        break;
                    case "M":
                        nome = TrataLetraM(nome, ref ponteiro, letra2, lVogal);
                        break;
                    case "N":
                        nome = TrataLetraN(nome, ref ponteiro, letra2);
                        break;
                    case "O":
                        nome = TrataLetraO(nome, ref ponteiro, letra2, lAntepenultima, lEntreVC, lMuda);
                        break;
                    case "P":
                        nome = TrataLetraP(nome, ref ponteiro, letra2, letra3, letraAnterior, lVogal, lMuda);
                        break;
                    case "Q":
                        nome = TrataLetraQ(nome, ref ponteiro, letra2, lVogal, lMuda);
                        break;
                    case "R":
                        nome = TrataLetraR(nome, ref ponteiro, letra2, lEntreVC);
                        break;
                    case "S":
                        nome = TrataLetraS(nome, ref ponteiro, letra2, letra3, letraAnterior, ref comprimento, lVogal);
                        break;
                    case "T":
                        nome = TrataLetraT(nome, ref ponteiro, letra2, letra3, lPenultima, lVogal, lMuda);
                        break;
                    case "U":
                        nome = TrataLetraU(nome, ref ponteiro, letra2, lPenultima, lEntreVC, lMuda);
                        break;
                    case "V":
                        nome = TrataLetraV(nome, ref ponteiro, letra2, lVogal, lMuda);
                        break;
                    case "W":
                        nome = TrataLetraW(nome, ref ponteiro);
                        break;
                    case "X":
                        nome = TrataLetraX(nome, ref ponteiro, letra2, ref comprimento);
                        break;
                    case "Y":
                        nome = TrataLetraY(nome, ref ponteiro);
                        break;
                    case "Z":
                        nome = TrataLetraZ(nome, ref ponteiro, letra2);
                        break;
                }
                Console.WriteLine("Posição " + ponteiro.ToString() + " - " + nome);

            }

            return nome;

        }

        /// <summary>
        /// Acts only when the A is followed by N, M or O and then a space. It finds that A by text
        /// search and replaces the two characters after it, letra2 and the space, with a single N.
        /// For JOSE ADAM plus a trailing space, IndexOf finds "AM " at index 7 and the result is
        /// JOSE ADAN, one character shorter. The cursor is not passed in, so the loop simply moves
        /// on.
        /// </summary>
        private static string TrataLetraA(string nome, string letra2, string letra3)
        {

            if (letra2.Contains("N") || letra2.Contains("M") || letra2.Contains("O"))
            {

                if (letra3 == " ")
                {

                    // IndexOf finds the first A followed by letra2 and a space. Earlier matches
                    // were rewritten on previous passes, so this is the current A.
                    int j = nome.IndexOf("A" + letra2 + " ");

                    if (j >= 0)
                    {

                        nome = nome.Substring(0, j + 1) + "N" + nome.Substring(j + 3);

                    }

                }

            }

            return nome;
        }
        /// <summary>
        /// The helpers share one cursor convention: posicao arrives as ponteiro, the index of
        /// letra2, so letra1 sits at posicao - 1. Leaving posicao alone moves the loop on by one.
        /// posicao -= 1 makes the next pass look at the same letra1 with whatever now follows it.
        /// posicao += 1 after splicing in a pair such as BI makes the next pass start on the
        /// inserted I. In this helper, a P after the B is deleted, and any other letra2 that is
        /// neither a vowel nor L, R or H is overwritten by BI.
        /// </summary>
        private static string TrataLetraB(string nome, string letra2, ref int posicao, bool vogal, bool muda)
        {
            if (letra2 == "P")
            {
                nome = nome.Substring(0, posicao) + nome.Substring(posicao + 1);
            }
            else if (!vogal && !muda)
            {
                nome = nome.Substring(0, posicao) + "BI" + nome.Substring(posicao + 1);
                posicao++;
            }
            return nome;
        }

        /// <summary>
        /// Chooses by letra2. Most branches resume the slice at posicao + 2, so they replace letra2
        /// and letra3 together. The CH branches followed by R or L resume at posicao + 3 and
        /// replace three characters. A letra2 that is neither a vowel nor L, R or H is overwritten
        /// by QUI, and the step back makes the next pass look at the same C with the inserted Q
        /// after it.
        /// </summary>
        private static string TrataLetraC(string nome, string letra2, string letra3, ref int posicao, bool isVogal, bool isLetraMuda)
        {
            if (letra2.Contains("K"))
            {
                nome = nome.Substring(0, posicao) + "Q" + nome.Substring(posicao + 2);
            }
            else if (letra2.Contains("Q"))
            {
                nome = nome.Substring(0, posicao) + "Q" + nome.Substring(posicao + 2);
                posicao -= 1;
            }
            else if (letra2 == "S")
            {
                nome = nome.Substring(0, posicao) + "S" + nome.Substring(posicao + 2);
                posicao -= 1;
            }
            else if (letra2 == "T")
            {
                nome = nome.Substring(0, posicao) + "T" + nome.Substring(posicao + 2);
            }
            else if (letra2 == "R")
            {
                nome = nome.Substring(0, posicao) + "CL" + nome.Substring(posicao + 2);
                posicao += 1;
            }
            else if (letra2.Contains("EI"))
            {
                nome = nome.Substring(0, posicao) + "S" + letra2 + nome.Substring(posicao + 2);
                posicao += 1;
            }
            else if (letra2 == "H")
            {
                if (letra3.Contains("R"))
                {
                    nome = nome.Substring(0, posicao) + "CR" + nome.Substring(posicao + 3);
                    posicao -= 1;
                }
                else if (letra3.Contains("L"))
                {
                    nome = nome.Substring(0, posicao) + "CL" + nome.Substring(posicao + 3);
                    posicao += 1;
                }
                else
                {
                    nome = nome.Substring(0, posicao) + "X" + nome.Substring(posicao + 2);
                }
            }

            else if (!isVogal && !isLetraMuda)
            {
                nome = nome.Substring(0, posicao) + "QUI" + nome.Substring(posicao + 1);
                posicao -= 1;
            }
            return nome;
        }

        /// <summary>
        /// A T after the D is deleted and the cursor steps back, so the same D is then compared
        /// with the letter that slid into the T's place. Any other letra2 that is neither a vowel
        /// nor L, R or H is overwritten by DI, and the next pass starts on the inserted I.
        /// </summary>
        private static string TrataLetraD(string nome, string letra2, ref int posicao, bool isVogal, bool isLetraMuda)
        {
            if (letra2 == "T")
            {
                nome = nome.Substring(0, posicao) + nome.Substring(posicao + 1);
                posicao -= 1;
            }
            else if (!isVogal && !isLetraMuda)
            {
                nome = nome.Substring(0, posicao) + "DI" + nome.Substring(posicao + 1);
                posicao += 1;
            }
            return nome;
        }

        /// <summary>
        /// Acts only near the end of a word. When the E is next-to-last, an A after it is deleted;
        /// after M or N, the slice resumes at posicao + 2, so the character following that letter
        /// is deleted instead. When the E is third from last and followed by I, three characters
        /// (the I, letra3 and the one after) are replaced: by EM when letra3 is M or N, or by A
        /// when letra3 is A.
        /// </summary>
        private static string TrataLetraE(string nome, string letra2, string letra3, ref int posicao, bool lPenultima, bool lAntepenultima)
        {
            if (lPenultima)
            {
                switch (letra2)
                {
                    case "A":
                        nome = nome.Substring(0, posicao) + nome.Substring(posicao + 1);
                        break;
                    case "M":
                    case "N":
                        nome = nome.Substring(0, posicao + 1) + nome.Substring(posicao + 2);
                        break;
                }
            }
            else if (lAntepenultima && letra2 == "I")
            {
                if (letra3 == "M" || letra3 == "N")
                {
                    nome = nome.Substring(0, posicao) + "EM" + nome.Substring(posicao + 3);
                    posicao -= 1;
                }
                else if (letra3 == "A")
                {
                    nome = nome.Substring(0, posicao) + "A" + nome.Substring(posicao + 3);
                }
            }
            return nome;
        }

        private static string TrataLetraF(string nome, string letra2, string letra3, ref int posicao, bool isVogal, bool isLetraMuda)
        {
            switch (letra2)
            {
                case "V":
                    nome = nome.Substring(0, posicao + 1) + nome.Substring(posicao + 2);
                    break;
                case "R":
                    if ("EIY".Contains(letra3))
                    {
                        nome = nome.Substring(0, posicao) + "FIR" + nome.Substring(posicao + 3);
                        posicao -= 1;
                    }
                    else if ("OU".Contains(letra3))
                    {
                        nome = nome.Substring(0, posicao) + "FUR" + nome.Substring(posicao + 3);
                        posicao -= 1;
                    }
                    break;

                default:
                    if (!isVogal && !isLetraMuda)
                    {
                        nome = nome.Substring(0, posicao) + "FI" + nome.Substring(posicao + 1);
                        posicao += 1;
                    }
                    break;
            }
            return nome;
        }

        /// <summary>
        /// Mid is 1-based, so Mid(nome, posicao + 2, 3) reads three characters starting at
        /// zero-based posicao + 1, the one after letra2. When they spell UIN, letra2 and the two
        /// characters after it are removed. GT and GN delete the T or N. In GE and GI, letra2 and
        /// the two characters after it become JU when letra3 is O or U and JA when it is A;
        /// otherwise only letra2 becomes J. Each of these GE and GI edits steps the cursor back.
        /// </summary>
        private static string TrataLetraG(string nome, string letra2, string letra3, ref int posicao, bool isVogal, bool isLetraMuda)
        {
            // Mid returns a shorter slice when fewer than three characters follow, which never
            // equals "UIN".
            if (Mid(nome, posicao + 2, 3) == "UIN")
            {
                nome = nome.Substring(0, posicao) + nome.Substring(posicao + 3);
            }
            else if ("TN".Contains(letra2))
            {
                nome = nome.Substring(0, posicao) + nome.Substring(posicao + 1);
            }
            else if ("EI".Contains(letra2))
            {
                if ("OU".Contains(letra3))
                {
                    nome = nome.Substring(0, posicao) + "JU" + nome.Substring(posicao + 3);
                    posicao -= 1;
                }
                else if (letra3 == "A")
                {
                    nome = nome.Substring(0, posicao) + "JA" + nome.Substring(posicao + 3);
                    posicao -= 1;
                }
                else
                {
                    nome = nome.Substring(0, posicao) + "J" + nome.Substring(posicao + 1);
                    posicao -= 1;
                }
            }
            else if (letra2 == "H" && "EI".Contains(letra3))
            {
                nome = nome.Substring(0, posicao) + "GU" + letra3 + nome.Substring(posicao + 3);
                posicao += 2;
            }
            else if (letra2 == "R" && letra3 == "A")
            {
                nome = nome.Substring(0, posicao) + "GAR" + nome.Substring(posicao + 3);
                posicao -= 1;
            }
            else if (!isVogal && !isLetraMuda)
            {
                nome = nome.Substring(0, posicao) + "GUI" + nome.Substring(posicao + 1);
                posicao += 2;
            }
            return nome;
        }

        private static string TrataLetraH(string nome, ref int posicao)
        {
            nome = nome.Substring(0, posicao) + nome.Substring(posicao + 1);
            posicao -= 1;
            return nome;
        }

        private static string TrataLetraI(string nome, string letra2, bool lPenultima, ref int posicao)
        {
            if (lPenultima && letra2 == "A")
            {
                nome = nome.Substring(0, posicao) + nome.Substring(posicao + 1);
            }
            return nome;
        }

        /// <summary>
        /// A J before a letter that is neither a vowel nor L, R or H has that letter overwritten by
        /// JI. Before E or I, letra2 and letra3 are replaced by J when letra3 is A or U. When
        /// letra3 is O, letra2, letra3 and the next character are replaced by JU.
        /// </summary>
        private static string TrataLetraJ(string nome, ref int posicao, string letra2, string letra3, bool isVogal, bool isLetraMuda)
        {
            if (!isVogal && !isLetraMuda)
            {
                nome = nome.Substring(0, posicao) + "JI" + nome.Substring(posicao + 1);
                posicao += 1;
            }
            else if ("EI".Contains(letra2))
            {
                if ("AU".Contains(letra3))
                {
                    nome = nome.Remove(posicao, 2).Insert(posicao, "J");
                }

                if ("O".Contains(letra3))
                {
                    nome = nome.Remove(posicao, 3).Insert(posicao, "JU");
                }
            }
            return nome;
        }

        /// <summary>
        /// KS replaces letra2 and letra3 with S and steps back. KR keeps the R and overwrites the
        /// character after it with L, then advances so the next pass starts on that L. Any other
        /// letra2 that is neither a vowel nor L, R or H becomes QUI.
        /// </summary>
        private static string TrataLetraK(string nome, string letra2, ref int posicao, bool isVogal, bool isLetraMuda)
        {
            if (letra2 == "CQ")
            {
                nome = nome.Substring(0, posicao) + "Q" + nome.Substring(posicao + 2);
            }
            else if (letra2 == "S")
            {
                nome = nome.Substring(0, posicao) + "S" + nome.Substring(posicao + 2);
                posicao -= 1;
            }
            else if (letra2 == "R")
            {
                nome = nome.Substring(0, posicao + 1) + "L" + nome.Substring(posicao + 2);
                posicao += 1;
            }
            else if (!isVogal && !isLetraMuda)
            {
                nome = nome.Substring(0, posicao) + "QUI" + nome.Substring(posicao + 1);
                posicao -= 1;
            }
            return nome;
        }

        /// <summary>
        /// LH replaces the H and the character after it with LI, and the next pass starts on the I.
        /// Otherwise, when lEntreVC holds or a space follows, the character at posicao is deleted
        /// and the cursor steps back. The repeat pass then tests the same L against its new
        /// neighbour, using flags recomputed from the edited string.
        /// </summary>
        private static string TrataLetraL(string nome, ref int posicao, string letra2, bool lEntreVC)
        {
            if (letra2 == "H")
            {
                nome = nome.Substring(0, posicao) + "LI" + nome.Substring(posicao + 2);
                posicao += 1;
            }
            else if (lEntreVC || letra2 == " ")
            {
                nome = nome.Substring(0, posicao) + nome.Substring(posicao + 1);
                posicao -= 1;
            }
            return nome;
        }

        /// <summary>
        /// MN deletes the N and moves the cursor back two places, so the next pass starts one
        /// letter before the M. Otherwise, a letra2 that VerificarVogal rejects is overwritten by
        /// N.
        /// </summary>
        private static string TrataLetraM(string nome, ref int posicao, string letra2, bool isVogal)
        {
            if (letra2 == "N")
            {
                nome = nome.Substring(0, posicao) + nome.Substring(posicao + 1);
                posicao -= 2;
            }
            else if (!isVogal)
            {
                nome = nome.Substring(0, posicao) + "N" + nome.Substring(posicao + 1);
            }
            return nome;
        }

        private static string TrataLetraN(string nome, ref int posicao, string letra2)
        {
            if (letra2 == " ")
            {
                nome = nome.Substring(0, posicao) + "M" + nome.Substring(posicao + 1);
            }
            return nome;
        }

        /// <summary>
        /// letrasProximas is letra3 plus a hyphen. Inside "IR-IT-" that matches only when letra3 is
        /// R or T, or when nothing follows letra2 and the value is a bare hyphen. In those cases
        /// the O and letra2 are replaced by OU.
        /// </summary>
        private static string TrataLetraO(string nome, ref int posicao, string letra2, bool lAntepenultima, bool lEntreVC, bool lMuda)
        {

            string letrasProximas = (posicao + 1 < nome.Length) ? nome.Substring(posicao + 1, 1) + "-" : "-";

            if ("IR-IT-".Contains(letrasProximas))
            {
                // Remove(posicao - 1, 2) starts at the O itself, and "OU" is inserted at that same
                // index.
                nome = nome.Remove(posicao - 1, 2).Insert(posicao - 1, "OU");
            }
            else
            {
                if (lAntepenultima)
                {
                    // Mid returns a shorter slice, padded with spaces, when fewer than two
                    // characters follow posicao + 1.
                    letrasProximas = Mid(nome, posicao + 2, 2).PadRight(2) + "-";
                    // Mid reads two characters from zero-based posicao + 1, the position of letra3
                    // and the one after it. Because the appended hyphen must line up with a hyphen
                    // in the list, only the six listed pairs can match; for example, E then S
                    // gives ES-.
                    if ("ES-NS-IM-IN-EN-EM-".Contains(letrasProximas))
                    {
                        nome = nome.Remove(posicao - 1, 3).Insert(posicao, "N");
                        posicao -= 1;
                    }
                }

                letrasProximas = Mid(nome, posicao + 2, 2).PadRight(2) + "-";
                if ("EIM-EIN-IEN-IEM-".Contains(letrasProximas))
                {
                    nome = nome.Remove(posicao - 1, 4).Insert(posicao, "N");
                    posicao -= 1;
                }

                // letra2, lEntreVC and lMuda were computed by the caller before any edit made
                // earlier in this call, so these last tests still describe the original
                // neighbours.
                if (letra2 == "M" || letra2 == "N")
                {
                    nome = nome.Remove(posicao - 1, 2).Insert(posicao, "N");
                    posicao -= 1;
                }
                else if ((lEntreVC && !lMuda) || (letra2 == " "))
                {
                    nome = nome.Remove(posicao - 1, 1);
                    posicao -= 1;
                }
            }

            return nome;
        }

        /// <summary>
        /// PB keeps the B and deletes the character after it. PT keeps its T only when the P opens
        /// a word: letraAnterior is a space at the start of the second word, and is the P itself at
        /// index 0. Inside a word, PT loses the T and the P is checked again. PH puts F over letra2
        /// and the character after it. PRO has R, O and the next character replaced by POR. A P
        /// before any other letter that is neither a vowel nor L, R or H gets PI.
        /// </summary>
        private static string TrataLetraP(string nome, ref int posicao, string letra2, string letra3, string letraAnterior, bool isVogal, bool isLetraMuda)
        {
            if (letra2 == "B")
            {
                nome = nome.Substring(0, posicao + 1) + nome.Substring(posicao + 2);
            }
            else if (letra2.Contains("CS"))
            {
                nome = nome.Substring(0, posicao) + nome.Substring(posicao + 1);
                posicao -= 1;
            }
            else if (letra2 == "T" && letraAnterior != " " && letraAnterior != "P")
            {
                nome = nome.Substring(0, posicao) + nome.Substring(posicao + 1);
                posicao -= 1;
            }
            else if (letra2 == "H")
            {
                nome = nome.Substring(0, posicao) + "F" + nome.Substring(posicao + 2);
            }
            else if (letra2 == "R" && letra3 == "O")
            {
                nome = nome.Substring(0, posicao) + "POR" + nome.Substring(posicao + 3);
                posicao -= 1;
            }
            else if (!isVogal && !isLetraMuda)
            {
                nome = nome.Substring(0, posicao) + "PI" + nome.Substring(posicao + 1);
                posicao += 1;
            }
            return nome;
        }

        /// <summary>
        /// QU replaces the U and the character after it with K. Any other letra2 that is neither a
        /// vowel nor L, R or H is overwritten by QUI, and the next pass starts on the inserted U.
        /// </summary>
        private static string TrataLetraQ(string nome, ref int posicao, string letra2, bool vogal, bool muda)
        {
            if (letra2.Contains("CK"))
            {
                nome = nome.Remove(posicao, 2).Insert(posicao, "Q");
            }
            else if (letra2 == "U")
            {
                nome = nome.Remove(posicao, 2).Insert(posicao, "K");
            }
            else if (!vogal && !muda)
            {
                nome = nome.Remove(posicao, 1).Insert(posicao, "QUI");
                posicao += 1;
            }
            return nome;
        }

        /// <summary>
        /// Deletes the character at posicao when the R sits between a vowel and a consonant or is
        /// followed by a space, then steps back so the R is tested against its new neighbour.
        /// </summary>
        private static string TrataLetraR(string nome, ref int posicao, string letra2, bool entreVC)
        {
            if (entreVC || letra2 == " ")
            {
                nome = nome.Remove(posicao, 1);
                posicao -= 1;
            }
            return nome;
        }

        /// <summary>
        /// First handles the character after the S, then applies a word-start rule. A following
        /// space is deleted, and SZ loses the character after the Z. SC not followed by HO has C,
        /// letra3 and the next character replaced by X. SH has the H and the next character
        /// replaced by X and steps back.
        /// </summary>
        private static string TrataLetraS(string nome, ref int posicao, string letra2, string letra3, string anterior, ref int comprimento, bool vogal)
        {
            if (letra2 == " ")
            {
                nome = nome.Remove(posicao, 1);
            }
            else if (letra2 == "Z")
            {
                nome = nome.Remove(posicao + 1, 1);
            }
            else if (letra2 == "C")
            {
                if (letra3 == "H" && nome.Substring(posicao + 3, 1) == "O")
                {
                    nome = nome.Remove(posicao + 2, 1);
                    posicao += 2;
                }
                else
                {
                    nome = nome.Remove(posicao, 3).Insert(posicao, "X");
                }
            }
            else if (letra2 == "H")
            {
                nome = nome.Remove(posicao, 2).Insert(posicao, "X");
                posicao -= 1;
            }

            if (anterior == " " || posicao == 1)
            {
                if (!vogal)
                {
                    nome = nome.Insert(posicao - 1, "I");
                    posicao -= 1;
                    comprimento += 1;
                }
            }
            return nome;
        }

        private static string TrataLetraT(string nome, ref int posicao, string letra2, string letra3, bool penultima, bool vogal, bool muda)
        {
            if (letra2 == "S")
            {
                if (letra3 == "H")
                {
                    nome = nome.Remove(posicao, 3).Insert(posicao, "X");
                }
                else if (Mid(nome, posicao + 3, 2) == "CH")
                {
                    nome = nome.Remove(posicao, 4).Insert(posicao, "X");
                }
                else
                {
                    nome = nome.Remove(posicao, 1);
                    posicao -= 1;
                }
            }
            else if (letra2 == "C" && letra3 == "H")
            {
                nome = nome.Remove(posicao, 3).Insert(posicao, "X");
            }
            else if (letra2 == "D")
            {
                nome = nome.Remove(posicao + 1, 1);
            }
            else if (letra2 == "Z")
            {
                nome = nome.Remove(posicao, 1);
            }
            else if (letra2 == "R")
            {
                if (letra3 == "E" || letra3 == "I")
                {
                    nome = nome.Remove(posicao - 1, 3).Insert(posicao - 1, "TER");
                    posicao -= 1;
                }
                else if (letra3 == "A")
                {
                    nome = nome.Remove(posicao, 3).Insert(posicao, "TAR");
                    posicao -= 1;
                }
                else if (letra3 == "O")
                {
                    nome = nome.Remove(posicao, 3).Insert(posicao, "TOR");
                    posicao -= 1;
                }
            }
            else if (letra2 == "H" & penultima)
            {
                nome = nome.Remove(posicao, 2).Insert(posicao, "TI");
                posicao += 1;
            }
            // This check runs only when none of the branches above applied.
            else if (!vogal && !muda)
            {
                nome = nome.Remove(posicao, 1).Insert(posicao, "TI");
                posicao += 1;
            }
            return nome;
        }

        /// <summary>
        /// The appended hyphen means only whole listed groups can match. letra2 and letra3 must be
        /// IM, IN, EN or EM, and the three characters from letra2 must be EIM, EIN, IEN or IEM.
        /// Each length guard keeps Substring and Remove inside the string. The two ifs are
        /// independent, so the second test reads the string as the first may have left it, and the
        /// deletion branch runs only when the second test fails.
        /// </summary>
        private static string TrataLetraU(string nome, ref int posicao, string letra2, bool antepenultima, bool entreVC, bool muda)
        {
            if (antepenultima && posicao + 3 <= nome.Length && "IM-IN-EN-EM-".Contains(nome.Substring(posicao, 2) + "-"))
            {
                nome = nome.Remove(posicao, 3).Insert(posicao, "N");
                posicao -= 1;
            }

            if (posicao + 4 <= nome.Length && "EIM-EIN-IEN-IEM-".Contains(nome.Substring(posicao, 3) + "-"))
            {
                nome = nome.Remove(posicao, 4).Insert(posicao, "N");
                posicao -= 1;
            }
            else if ((entreVC && !muda) || (letra2 == " "))
            {
                nome = nome.Remove(posicao, 1);
                posicao -= 1;
            }
            return nome;
        }

        /// <summary>
        /// VF deletes the F. Any other letra2 that is neither a vowel nor L, R or H is overwritten
        /// by VI, and the next pass starts on the I.
        /// </summary>
        private static string TrataLetraV(string nome, ref int posicao, string letra2, bool vogal, bool muda)
        {
            if (letra2 == "F")
            {
                nome = nome.Remove(posicao, 1);
            }
            else if (!vogal && !muda)
            {
                nome = nome.Remove(posicao, 1).Insert(posicao, "VI");
                posicao += 1;
            }
            return nome;
        }

        private static string TrataLetraW(string nome, ref int posicao)
        {
            nome = nome.Remove(posicao, 1).Insert(posicao, "V");
            return nome;
        }

        /// <summary>
        /// Only an X followed by a space is changed. The space is overwritten by QUIS, turning one
        /// character into four, which is why comprimento grows by 3. The step back makes the next
        /// pass test the X against the inserted Q.
        /// </summary>
        private static string TrataLetraX(string nome, ref int posicao, string letra2, ref int comprimento)
        {
            if (letra2 == " ")
            {
                nome = nome.Remove(posicao, 1).Insert(posicao, "QUIS");
                posicao -= 1;
                comprimento += 3;
            }
            return nome;
        }

        private static string TrataLetraY(string nome, ref int posicao)
        {
            nome = nome.Remove(posicao, 1).Insert(posicao, "I");
            posicao -= 2;
            if (posicao < 1)
            {
                posicao = 1;
            }
            return nome;
        }

        /// <summary>
        /// A Z followed by S or by a space has that following character deleted. The cursor is not
        /// moved.
        /// </summary>
        private static string TrataLetraZ(string nome, ref int posicao, string letra2)
        {
            if (letra2 == "S" || letra2 == " ")
            {
                nome = nome.Remove(posicao, 1);
            }
            return nome;
        }

        /// <summary>
        /// Uppercases the name, appends one space, and rewrites the result with 62
        /// search-and-replace pairs applied in index order, each over the whole string. Word
        /// entries carry a space on each side and are replaced by a single space, so they only
        /// match whole words that have a space before them. A first word such as DA therefore
        /// stays, while a last word still matches thanks to the appended space. MARIA DOS SANTOS
        /// NETO becomes MARIA SANTOS followed by a space.
        /// </summary>
        private static string PreparaNome(string nome)
        {
            // Sobrenomes junto ao nome que estão sendo retirados
            string[] sobrenome = new string[62];
            string[] novo = new string[62];

            sobrenome[0] = " FILHO ";
            novo[0] = " ";

            sobrenome[1] = " FILHA ";
            novo[1] = " ";

            sobrenome[2] = " NETO ";
            novo[2] = " ";

            sobrenome[3] = " NETA ";
            novo[3] = " ";

            sobrenome[4] = " SOBRINHO ";
            novo[4] = " ";

            sobrenome[5] = " SOBRINHA ";
            novo[5] = " ";

            sobrenome[6] = " JUNIOR ";
            novo[6] = " ";

            sobrenome[7] = " JR ";
            novo[7] = " ";

            sobrenome[8] = " JR. ";
            novo[8] = " ";

            sobrenome[9] = " NETTO ";
            novo[9] = " ";

            sobrenome[10] = " BISNETO ";
            novo[10] = " ";

            sobrenome[11] = " BISNETA ";
            novo[11] = " ";

            sobrenome[12] = " SEGUNDO ";
            novo[12] = " ";

            sobrenome[13] = " SEGUNDA ";
            novo[13] = " ";

            sobrenome[14] = " PRIMO ";
            novo[14] = " ";

            // Substitui carateres acentuados por não-acentuados (à-> a / ã->a / á->a / â->a)
            sobrenome[15] = "Ã";
            novo[15] = "A";

            sobrenome[16] = "À";
            novo[16] = "A";

            sobrenome[17] = "Á";
            novo[17] = "A";

            sobrenome[18] = "Â";
            novo[18] = "A";

            // é->e / ê->e
            sobrenome[19] = "È";
            novo[19] = "E";

            sobrenome[20] = "É";
            novo[20] = "E";

            sobrenome[21] = "Ê";
            novo[21] = "E";

            // ì->i / í->i
            sobrenome[22] = "Ì";
            novo[22] = "I";

            sobrenome[23] = "Í";
            novo[23] = "I";

            // ó->o / õ->o / ò->o / ó->o / ô->o
            sobrenome[24] = "Õ";
            novo[24] = "O";

            sobrenome[25] = "Ò";
            novo[25] = "O";

            sobrenome[26] = "Ó";
            novo[26] = "O";

            sobrenome[27] = "Ô";
            novo[27] = "O";

            // ù->u / ú->u / ü-> u
            sobrenome[28] = "Ù";
            novo[28] = "U";

            sobrenome[29] = "Ù";
            novo[29] = "U";

            sobrenome[30] = "Ú";
            novo[30] = "U";

            sobrenome[31] = "Ü";
            novo[31] = "U";

            // Remove caracteres especiais
            sobrenome[32] = "'";
            novo[32] = "";

            sobrenome[33] = ".";
            novo[33] = "";

            // Cedilha por S
            sobrenome[34] = "Ç";
            novo[34] = "S";

            //** Sobrenomes inseridos no nome que estão sendo rentirados
            sobrenome[35] = " PRIMA ";
            novo[35] = " ";

            sobrenome[36] = " DA ";
            novo[36] = " ";

            sobrenome[37] = " DE ";
            novo[37] = " ";

            sobrenome[38] = " DI ";
            novo[38] = " ";

            sobrenome[39] = " DO ";
            novo[39] = " ";

            sobrenome[40] = " DU ";
            novo[40] = " ";

            sobrenome[41] = " DR ";
            novo[41] = " ";

            sobrenome[42] = " DR. ";
            novo[42] = " ";

            sobrenome[43] = " ET ";
            novo[43] = " ";

            sobrenome[44] = " LA ";
            novo[44] = " ";

            sobrenome[45] = " LE ";
            novo[45] = " ";

            sobrenome[46] = " LO ";
            novo[46] = " ";

            sobrenome[47] = " DAS ";
            novo[47] = " ";

            sobrenome[48] = " DAL ";
            novo[48] = " ";

            sobrenome[49] = " DALL ";
            novo[49] = " ";

            sobrenome[50] = " DELL ";
            novo[50] = " ";

            sobrenome[51] = " DEL ";
            novo[51] = " ";

            sobrenome[52] = " DER ";
            novo[52] = " ";

            sobrenome[53] = " DOS ";
            novo[53] = " ";

            sobrenome[54] = " LAS ";
            novo[54] = " ";

            sobrenome[55] = " LES ";
            novo[55] = " ";

            sobrenome[56] = " LOS ";
            novo[56] = " ";

            sobrenome[57] = " ";
            novo[57] = " ";

            sobrenome[58] = " VAN ";
            novo[58] = " ";

            sobrenome[59] = " VON ";
            novo[59] = " ";

            sobrenome[60] = " E ";
            novo[60] = " ";

            sobrenome[61] = ",";
            novo[61] = "";


            string nomeFormat = nome.ToUpper() + " ";
            nomeFormat = nomeFormat.TrimStart();

            for (int i = 0; i < 62; i++)
            {
                // After each replacement the search resumes one character past the replaced spot.
                // No replacement is longer than its match, so the scan always moves forward and
                // ends.
                int j = nomeFormat.IndexOf(sobrenome[i]);
                while (j > -1)
                {
                    nomeFormat = nomeFormat.Remove(j, sobrenome[i].Length).Insert(j, novo[i]);
                    j = nomeFormat.IndexOf(sobrenome[i], j + 1);
                }
            }

            return nomeFormat;
        }
        /// <summary>
        /// Replaces the first word when it equals one of the 46 listed spellings and leaves the
        /// later words untouched. The appended space guarantees that IndexOf(' ') finds a split, so
        /// a one-word name works too. sNomes keeps everything from the first space on, including
        /// that space. For UILSON SOUZA from PreparaNome, the first word becomes WILSON, and the
        /// extra trailing spaces are collapsed later by RemoverLetrasContiguas.
        /// </summary>
        private static string TabelaNomes(string nome)
        {
            string[] antigo = new string[46];
            string[] novo = new string[46];

            antigo[0] = "WILSOM";
            novo[0] = "WILSON";
            antigo[1] = "VILSON";
            novo[1] = "WILSON";
            antigo[2] = "UILSON";
            novo[2] = "WILSON";
            antigo[3] = "ILSON";
            novo[3] = "WILSON";

            antigo[4] = "ELSON";
            novo[4] = "WILSON";
            antigo[5] = "VILSOM";
            novo[5] = "WILSON";
            antigo[6] = "UILSOM";
            novo[6] = "WILSON";
            antigo[7] = "ILSOM";
            novo[7] = "WILSON";

            antigo[8] = "ELSOM";
            novo[8] = "WILSON";
            antigo[9] = "WILTOM";
            novo[9] = "WILTON";
            antigo[10] = "VILTON";
            novo[10] = "WILTON";
            antigo[11] = "UILTON";
            novo[11] = "WILTON";

            antigo[12] = "ILTON";
            novo[12] = "WILTON";
            antigo[13] = "ELTON";
            novo[13] = "WILTON";
            antigo[14] = "VILTOM";
            novo[14] = "WILTON";
            antigo[15] = "UILTOM";
            novo[15] = "WILTON";

            antigo[16] = "ILTOM";
            novo[16] = "WILTON";
            antigo[17] = "ELTOM";
            novo[17] = "WILTON";
            antigo[18] = "WELINGTOM";
            novo[18] = "WELINGTON";
            antigo[19] = "VELINGTON";
            novo[19] = "WELINGTON";

            antigo[20] = "UELINGTON";
            novo[20] = "WELINGTON";
            antigo[21] = "VELINGTOM";
            novo[21] = "WELINGTON";
            antigo[22] = "UELINGTOM";
            novo[22] = "WELINGTON";
            antigo[23] = "WELINTON";
            novo[23] = "WELINGTON";

            antigo[24] = "WELINTOM";
            novo[24] = "WELINGTON";
            antigo[25] = "VELINTON";
            novo[25] = "WELINGTON";
            antigo[26] = "UELINTON";
            novo[26] = "WELINGTON";
            antigo[27] = "VELINTOM";
            novo[27] = "WELINGTON";

            antigo[28] = "UELINTOM";
            novo[28] = "WELINGTON";
            antigo[29] = "WASHINGTOM";
            novo[29] = "WASHINGTON";
            antigo[30] = "VASHINGTON";
            novo[30] = "WASHINGTON";
            antigo[31] = "UASHINGTON";
            novo[31] = "WASHINGTON";

            antigo[32] = "UOSHINGTON";
            novo[32] = "WASHINGTON";
            antigo[33] = "WASHINTON";
            novo[33] = "WASHINGTON";
            antigo[34] = "VASHINTON";
            novo[34] = "WASHINGTON";
            antigo[35] = "UASHINTON";
            novo[35] = "WASHINGTON";

            antigo[36] = "UOSHINTON";
            novo[36] = "WASHINGTON";
            antigo[37] = "VASHINGTOM";
            novo[37] = "WASHINGTON";
            antigo[38] = "UASHINTOM";
            novo[38] = "WASHINGTON";
            antigo[39] = "UOSHINGTOM";
            novo[39] = "WASHINGTON";

            antigo[40] = "WASHINTOM";
            novo[40] = "WASHINGTON";
            antigo[41] = "VASHINTOM";
            novo[41] = "WASHINGTON";
            antigo[42] = "UASHINTOM";
            novo[42] = "WASHINGTON";
            antigo[43] = "UOSHINTOM";
            novo[43] = "WASHINGTON";

            antigo[44] = "UESLEI";
            novo[44] = "WESLEI";
            antigo[45] = "VESLEI";
            novo[45] = "WESLEI";

            string nomeFormat = nome + " ";

            int fin = nomeFormat.Length;

            string sNomes = nomeFormat.Substring(nomeFormat.IndexOf(' '), fin - (nomeFormat.IndexOf(' ')));

            nomeFormat = nomeFormat.Substring(0, nomeFormat.IndexOf(' ')) + " ";

            // The loop does not stop at a match, but no novo value appears among the antigo
            // entries, so a replaced word is never replaced again by a later entry.
            for (int l = 0; l < 46; l++)
            {
                if (nomeFormat.Trim() == antigo[l])
                {
                    nomeFormat = novo[l];
                }
            }

            nomeFormat += sNomes;

            return nomeFormat;
        }

        /// <summary>
        /// Keeps a character only when it differs from the one before it, so any run of equal
        /// characters, letters or spaces, shrinks to one: ANNA  SILVA becomes ANA SILVA. Starting
        /// ultimoCaractere at a space drops a leading space. Because of the appended space, any
        /// result that has a non-space character ends in exactly one space.
        /// </summary>
        private static string RemoverLetrasContiguas(string nome)
        {
            nome += " ";
            char ultimoCaractere = ' ';
            string nomeFormat = string.Empty;

            foreach (char caractere in nome)
            {
                if (caractere != ultimoCaractere)
                {
                    nomeFormat += caractere;
                }
                ultimoCaractere = caractere;
            }

            return nomeFormat;
        }

        /// <summary>
        /// Keeps the first and last words and drops any middle ones: ANA MARIA SILVA becomes ANA
        /// SILVA followed by a space. A name with no space is returned trimmed and without the
        /// trailing space. The last word is found by reversing the string and taking everything
        /// before the reversed copy's first space. Trim ensures the reversed copy does not start
        /// with a space, so that word is never empty.
        /// </summary>
        private static string PrimeiroEUltimoNome(string nome)
        {
            nome = nome.Trim();

            // Recupera primeiro nome
            int i = nome.IndexOf(" ");
            if (i == -1)
                return nome;

            string s1 = nome.Substring(0, i);

            // Recupera ultimo Nome
            string nomeReverso = new string(nome.Reverse().ToArray());

            i = nomeReverso.IndexOf(" ");

            string s2 = new string(nomeReverso.Substring(0, i).Reverse().ToArray());

            return s1 + " " + s2 + " ";
        }

        /// <summary>
        /// Tells whether the letter at posicao - 1 is third from the end of its word; the caller
        /// passes ponteiro, so texto[posicao + 1] is letra3. It is true when the character after
        /// letra3 is a space, or near the end of the string when letra3 has a character code of at
        /// least 64. Every uppercase letter has such a code and a space does not. For JOSE,
        /// ponteiro 2 finds E at index 3 and a space at index 4, so the O at index 1 qualifies.
        /// Blank text and an out-of-range posicao return false.
        /// </summary>
        public static bool VerificarAntepenultimaLetra(string texto, string letra2, int posicao)
        {
            if (string.IsNullOrWhiteSpace(texto) || posicao < 0 || posicao >= (texto.Length))
            {
                return false;
            }

            int letraCodigo = (posicao + 1 >= texto.Length) ? 0 : texto[posicao + 1];
            string proximaPosicao = (posicao + 2 < texto.Length) ? texto.Substring(posicao + 2, 1) : string.Empty;

            if (proximaPosicao == " " || ((posicao + 3 >= texto.Length) && letraCodigo >= 64))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces each letter with a one-character code, with several letters sharing a code,
        /// such as B and P. It then deletes spaces and cuts or pads the result with zeros to 15
        /// characters. The codes A to F that M, N, O, U, R, S, Z and X produce are not mapped
        /// again, because the source letters A to F all come earlier in the array. ANA SILVA gives
        /// 1B1E5961, padded to 1B1E59610000000. Characters missing from the table pass through
        /// unchanged.
        /// </summary>
        private static string ConverterParaHexadecimal(string nome)
        {
            string[] antigo = new string[] {
                "A", "B", "P", "C", "K", "Q", "D", "T", "E", "I", "Y",
                "F", "V", "W", "G", "J", "L", "M", "N", "O", "U", "R", "S", "Z", "X", " "
            };

            string[] novo = new string[] { "1", "2", "2", "3", "3", "3", "4",
                "4", "5", "5", "5", "6", "6", "6", "7", "8", "9", "A", "B", "C", "C",
                "D", "E", "E", "F", ""
            };

            nome = nome.ToUpper().Trim();

            for (int i = 0; i < antigo.Length; i++)
            {
                // Replace already swaps every occurrence, and no code equals its own source
                // letter, so the while body runs at most once per entry.
                while (nome.Contains(antigo[i]))
                {
                    nome = nome.Replace(antigo[i], novo[i]);
                }
            }

            // Longer results are cut and shorter ones are padded on the right with 0, so the
            // output is always exactly 15 characters long.
            if (nome.Length > 15)
            {
                nome = nome.Substring(0, 15);
            }
            else
            {
                nome = nome.PadRight(15, '0');
            }

            return nome;
        }

        /// <summary>
        /// True for L, R and H. String.Contains also returns true for an empty letra, so a missing
        /// neighbour counts as one of these letters.
        /// </summary>
        private static bool IsLetraMuda(string letra)
        {
            return "LRH".Contains(letra);
        }

        private static bool ProcessarLetraOU(ref string texto, int ponteiro, bool vogalConsoante, bool muda, bool antepenultima)
        {
            bool doProc1 = false;

            char letra2 = (ponteiro + 1 < texto.Length) ? texto[ponteiro + 1] : '\0';
            char letra3 = (ponteiro + 2 < texto.Length) ? texto[ponteiro + 2] : '\0';

            if (vogalConsoante && !muda)
            {
                texto = texto.Remove(ponteiro, 1);
                doProc1 = true;
            }
            else if (antepenultima && "IE".Contains(letra2) && "MN".Contains(letra3))
            {
                texto = texto.Remove(ponteiro, 3).Insert(ponteiro, "N");
                doProc1 = true;
            }

            return doProc1;
        }
        private static bool VerificarPenultimaLetra(string texto, string letra2, int ponteiro)
        {
            bool penultima = false;

            int valorAscii = (ponteiro < texto.Length) ? texto[ponteiro] : 0;
            string proximaPosicao = (ponteiro + 1 < texto.Length) ? texto.Substring(ponteiro + 1, 1) : string.Empty;

            if (proximaPosicao == " " || ((ponteiro + 2 >= texto.Length) && valorAscii > 64))
            {
                penultima = true;
            }

            return penultima;
        }

        private static bool VerificarUltimaLetra(ref string texto, int ponteiro)
        {
            bool doProc1 = true;
            char letra2 = texto[ponteiro];

            if ("BDFJPTV".Contains(letra2))
            {
                texto = texto.Remove(ponteiro + 1, 1).Insert(ponteiro + 1, "I ");
            }
            else if ("LRUOSZ".Contains(letra2))
            {
                texto = texto.Remove(ponteiro, 1);
            }
            else
            {
                switch (letra2)
                {
                    case 'C':
                    case 'K':
                        texto = texto.Remove(ponteiro, 1).Insert(ponteiro, "KI ");
                        break;
                    case 'G':
                    case 'Q':
                        texto = texto.Remove(ponteiro + 1, 1).Insert(ponteiro + 1, "UI ");
                        break;
                    case 'X':
                        texto = texto.Remove(ponteiro, 1).Insert(ponteiro, "QUIS ");
                        break;
                    case 'N':
                        texto = texto.Remove(ponteiro, 1).Insert(ponteiro, "M ");
                        break;
                }
            }

            return doProc1;
        }

        /// <summary>
        /// Y counts as a vowel here. An empty letra also returns true, because String.Contains is
        /// true for an empty argument, and so does a multi-letter substring such as EI.
        /// </summary>
        private static bool VerificarVogal(string letra)
        {
            bool doProc1 = false;

            // Verifica se a letra é uma vogal (A, E, I, O, U, Y).
            if ("AEIOUY".Contains(letra))
            {
                doProc1 = true;
            }

            return doProc1;
        }

        private static bool VerificarEntreVogalEConsoante(string texto, string letraAnt, string letraPos, int posicao)
        {
            bool entreVogalEConsoante = false;

            if (posicao == 0)
            {
                return entreVogalEConsoante;
            }

            bool vogalAnt = VerificarVogal(letraAnt);
            bool consoantePos = !VerificarVogal(letraPos);

            if (letraPos == " ")
            {
                consoantePos = false;
            }

            if (vogalAnt && consoantePos)
            {
                entreVogalEConsoante = true;
            }

            return entreVogalEConsoante;
        }

        //Método semelhante ao VBA Mid$
        public static string Mid(string input, int startIndex, int length = -1)
        {

            // Converts the 1-based startIndex to 0-based and clamps anything below 1 to the first
            // character. A length of -1, or one that runs past the end, is cut to what remains.
            // Mid("SILVA", 2, 3) gives ILV and Mid("AB", 2, 5) gives B. Mid("AB", 5, 2) has
            // startIndex 4, its length becomes -2, and the result is empty.
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // Ajuste de índice para base 1 (como em VBA)
            startIndex -= 1;

            if (startIndex < 0)
                startIndex = 0;  // Índice inválido, retorna caractere inicial

            // Se o comprimento não for especificado ou for maior que o disponível, retorna o restante da string
            if (length == -1 || startIndex + length > input.Length)
                length = input.Length - startIndex;

            // Se o comprimento for zero ou negativo, retorna uma string vazia
            if (length <= 0 || startIndex >= input.Length)
                return string.Empty;

            return input.Substring(startIndex, length);

        }
    }
}
