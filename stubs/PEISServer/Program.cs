// Stand-in for the PEIS web API (see PeisServer.cs).
PEISServer.PeisServer.Build(args).Run();
