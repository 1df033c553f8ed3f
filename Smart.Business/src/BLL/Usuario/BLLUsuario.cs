/*
 * Queries users, their groups and their linked Psv records, and packages password-policy settings
 * for a login. Buscar and BuscarPsv apply the same optional filters to Usrs: Buscar maps every
 * match to DTOUsuarioFiltro and adds the provider name, while BuscarPsv keeps only the first user
 * and returns its Psv row. BuscarGrupos filters Grps by code, description or a user's login.
 * BuscarRegrasSenha reads the rules from _ini, adds login details and a timestamp, and returns
 * them as an encrypted JSON string. Each database method opens its own context from the factory
 * and disposes it before returning.
 */
using Smart.Business.DTO.Usuario;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using System.Text.Json;
using System.Security.Claims;

namespace Smart.Business.BLL.Usuario
{
    public class BLLUsuario : BLL
    {

        /// <summary>
        /// A factory field, so each query method opens and disposes its own short-lived context.
        /// </summary>
        private readonly IDbContextFactory<SmartDbusuarioContext> _smartDbusuarioContext;

        public BLLUsuario(IDbContextFactory<SmartDbusuarioContext> usuarioContextFactory, RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
           
            _smartDbusuarioContext = usuarioContextFactory;
        }

        public List<DTOUsuarioFiltro> Buscar(DTOUsuarioFiltro user)
        {
            using (var _smartDb = _smartDbusuarioContext.CreateDbContext())
            {
                var usrs = _smartDb.Usrs
                    .Where(u => u.UsrCod != null);

                // Zero or a negative code means no code filter, so a DTO with only a name set
                // searches by name alone.
                if (user.UsrCod > 0)
                {
                    usrs = usrs.Where(u => u.UsrCod == user.UsrCod);
                }
                if (!string.IsNullOrEmpty(user.UsrLogin))
                {
                    usrs = usrs.Where(u => u.UsrLogin == user.UsrLogin);
                }
                if (!string.IsNullOrEmpty(user.UsrGrp))
                {
                    usrs = usrs.Where(u => u.UsrGrp == user.UsrGrp);

                }
                if (!string.IsNullOrEmpty(user.UsrNome))
                {
                    // A case-insensitive substring match on either name column: "ana" finds
                    // UsrNome "Mariana" as well as UsrNomeCompleto "ANA LIMA".
                    usrs = usrs.Where(u => u.UsrNome.ToLower().Contains(user.UsrNome.ToLower()) || u.UsrNomeCompleto.ToLower().Contains(user.UsrNome.ToLower()));
                }



                var usrsList = usrs.ToList();

                List<DTOUsuarioFiltro> listUsersDTO = new List<DTOUsuarioFiltro>();
                foreach (var usuario in usrsList)
                {
                    var userDTO = Mapper.Map<Usr, DTOUsuarioFiltro>(usuario);

                    // The provider lookup runs as a separate query for each user that has a
                    // provider code, inside the same open context.
                    if (userDTO.UsrPsv.HasValue)
                    {
                        // If no provider row matches the code, psv is null and PsvNome is left
                        // null.
                        var psv = _smartDb.Psvs.Where(p => p.PsvCod == userDTO.UsrPsv).FirstOrDefault();

                        userDTO.PsvNome = psv?.PsvNome;

                    }

                    listUsersDTO.Add(userDTO);
                }

                return listUsersDTO;

            }
        }

        public List<DTOGrp> BuscarGrupos(DTOGrp grp)
        {
            using (var _smartDb = _smartDbusuarioContext.CreateDbContext())
            {
                var grps = _smartDb.Grps.Where(g => g.GrpCod != null);

                // The filters combine with AND, and empty or null fields are skipped.
                if (!string.IsNullOrEmpty(grp.GrpCod))
                {
                    grps = grps.Where(g => g.GrpCod == grp.GrpCod);
                }
                if (!string.IsNullOrEmpty(grp.GrpDescr))
                {
                    grps = grps.Where(g => g.GrpDescr.ToLower().Contains(grp.GrpDescr.ToLower()));
                }
                if (!string.IsNullOrEmpty(grp.UsrLogin))
                {
                    // When no user has this login, usuario is null and the next filter matches
                    // no group.
                    var usuario = _smartDb.Usrs.Where(u => u.UsrLogin == grp.UsrLogin).FirstOrDefault();
                    
                    var usrGrp = usuario?.UsrGrp;
                    // The group code is held in a local so the query compares GrpCod with a plain
                    // value; together with the non-null GrpCod filter above, a user whose UsrGrp
                    // is null also leaves no group matching.
                    grps = grps.Where(g => g.GrpCod == usrGrp);
                }

             


                var grpsList = grps.AsNoTracking().ToList();

                List<DTOGrp> listGrpsDTO = new List<DTOGrp>();
                foreach (var grupo in grpsList)
                {
                    // Only the code and description are copied, so no other Grp column reaches the
                    // caller.
                    var grpDTO = new DTOGrp();
                    grpDTO.GrpCod = grupo.GrpCod;
                    grpDTO.GrpDescr = grupo.GrpDescr;
                    listGrpsDTO.Add(grpDTO);
                }

                return listGrpsDTO;

            }
        }

        public Psv? BuscarPsv(DTOUsuarioFiltro user)
        {
            using (var _smartDb = _smartDbusuarioContext.CreateDbContext())
            {
                // The same filters as Buscar: a code above zero, an exact login and group, and a
                // case-insensitive name substring on either name column.
                var usrs = _smartDb.Usrs
                                .Where(u => u.UsrCod != null);

                if (user.UsrCod > 0)
                {
                    usrs = usrs.Where(u => u.UsrCod == user.UsrCod);
                }
                if (!string.IsNullOrEmpty(user.UsrLogin))
                {
                    usrs = usrs.Where(u => u.UsrLogin == user.UsrLogin);
                }
                if (!string.IsNullOrEmpty(user.UsrGrp))
                {
                    usrs = usrs.Where(u => u.UsrGrp == user.UsrGrp);

                }
                if (!string.IsNullOrEmpty(user.UsrNome))
                {
                    usrs = usrs.Where(u => u.UsrNome.ToLower().Contains(user.UsrNome.ToLower()) || u.UsrNomeCompleto.ToLower().Contains(user.UsrNome.ToLower()));
                }
                // No ordering is applied, so when several users match, the one used is whichever
                // the database returns first.
                var usuario = usrs.AsNoTracking().ToList().FirstOrDefault();
                var userDTO = Mapper.Map<Usr, DTOUsuarioFiltro>(usuario);
                // A user without a provider code falls through to the null return below, and a
                // provider code with no matching Psv row also yields null through FirstOrDefault.
                if (userDTO.UsrPsv.HasValue)
                {
                    return _smartDb.Psvs.Where(p => p.PsvCod == userDTO.UsrPsv).AsNoTracking().ToList().FirstOrDefault();
                }

            }

            return null;
        }

        public string BuscarRegrasSenha(Smart.Business.DTO.Usuario.Login login)
        {
            using (var _smartDb = _smartDbusuarioContext.CreateDbContext())
            {
                 
                // Each setting is read from section SMART; missing flags default to "N" and a
                // missing minimum length to an empty string, and every value goes into the JSON as
                // a string.
                string SenhaForte = _ini.GetIni("SMART", "PWD_SEGURA", "N");
                string QtdCaracteres = _ini.GetIni("SMART", "PWD_QTDMIN", "");
                string CaracterMinusculo = _ini.GetIni("SMART", "PWD_ALF_MI", "N");
                string CaracterMaiusculo = _ini.GetIni("SMART", "PWD_ALF_MA", "N");
                string CaracterEspecial = _ini.GetIni("SMART", "PWD_ESPEC", "N");
                
                // Serializando o dicionário para JSON
                var jsonString = JsonSerializer.Serialize(new Dictionary<string, string> {
                    { "SenhaForte", SenhaForte },
                    { "CaracterMaiusculo", CaracterMaiusculo},
                    { "CaracterMinusculo", CaracterMinusculo},
                    { "QtdCaracteres", QtdCaracteres},
                    { "CaracterEspecial", CaracterEspecial},
                    { "UsrLogin", login.username },
                    { "DataEnvio", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") },
                    { "Url", login.url },
                    { "Cliente", login.site },
                    { "Ambiente", login.ambiente },
                    { "Unidade", login.unidade }
                }, new JsonSerializerOptions { WriteIndented = true });

                // Encriptando o JSON
                var encryptedJson = UtilFormatarDados.Encrypt(jsonString);
           
                // Adicionando o JSON criptografado a uma claim
                var claims = new[]
                {
                    new Claim("jti", Guid.NewGuid().ToString()),
                    new Claim("dados", encryptedJson)
                };



                // claims[1] is the "dados" claim, so the caller receives the encrypted JSON
                // holding the five rule values plus UsrLogin, DataEnvio in local dd/MM/yyyy
                // HH:mm:ss, Url, Cliente, Ambiente and Unidade.
                return claims[1].Value;
            }
        }
    }
}
