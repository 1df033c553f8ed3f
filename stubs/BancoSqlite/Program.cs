// Stand-in for the database server (SQL Server or Oracle, not at hand): makes the SQLite database
// the programs run on.   usage: BancoSqlite [FILE]   (default smart.db; prints the file's full path)
Console.WriteLine(Smart.BancoSqlite.BancoSqlite.Criar(args.Length > 0 ? args[0] : "smart.db"));
