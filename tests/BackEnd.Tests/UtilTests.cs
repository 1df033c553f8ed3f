/*
 * Checks Smart.Util helpers with fixed inputs and expected outputs: age from a birth date, BMI and
 * body surface area, elapsed minutes, CPF/CNPJ check digits, the Encrypt/Decrypt round trip, the
 * login-keyed password cipher, numbers in words and text clean-up. The date-based tests build
 * their inputs from DateTime.Today, so they hold on any day.
 */
using Smart.Util;

namespace BackEnd.Tests;

public class UtilTests
{
    // Idade: the year only counts once the birthday has come this year.
    [Theory]
    [InlineData(0, 30)]
    [InlineData(-1, 30)]
    [InlineData(1, 29)]
    public void CalcularIdade_ContaOAnoSoAposOAniversario(int diasAposAniversario, int esperado)
    {
        // Positive days push the birthday later: +1 means it falls tomorrow, so only 29 years are
        // complete, while 0 (today) and -1 (yesterday) give 30.
        var nascimento = DateTime.Today.AddYears(-30).AddDays(diasAposAniversario);

        Assert.Equal(esperado, Idade.CalcularIdade(nascimento));
    }

    [Theory]
    [InlineData(1, "Um Ano")]
    [InlineData(35, "Trinta E Cinco Anos")]
    public void IdadePorExtenso_EscreveAIdadeEmPalavras(int anos, string esperado)
    {
        Assert.Equal(esperado, Idade.IdadePorExtenso(DateTime.Today.AddYears(-anos)));
    }

    [Fact]
    public void CalcularIMC_DivideOPesoPeloQuadradoDaAltura()
    {
        // 70 / 1.75² = 70 / 3.0625 = 22.857..., rounded to two places.
        Assert.Equal(22.86, IMC.CalcularIMC(70, 1.75));
    }

    [Theory]
    [InlineData(0, 1.75)]
    [InlineData(70, 0)]
    public void CalcularIMC_RecusaPesoOuAlturaNaoPositivos(double peso, double altura)
    {
        Assert.Throws<ArgumentException>(() => IMC.CalcularIMC(peso, altura));
    }

    [Theory]
    [InlineData("DUBO", 1.70, 70, 1.81)]
    [InlineData("most", 1.70, 70, 1.82)]
    [InlineData("MOST", -1.70, 70, 0)]
    [InlineData("BOYD", 1.75, 70, 1.85)]
    public void CalcularBSA_AplicaOMetodoPedido(string metodo, double altura, double peso, double esperado)
    {
        // The method code is matched regardless of case, and a negative height gives 0 rather than
        // an exception.
        Assert.Equal(esperado, SuperficieCorporea.CalcularBSA(altura, peso, metodo));
    }

    [Fact]
    public void CalcularBSA_RecusaMetodoDesconhecido()
    {
        Assert.Throws<ArgumentException>(() => SuperficieCorporea.CalcularBSA(1.70, 70, "XXXX"));
    }

    [Fact]
    public void CalcularMinutosDecorridos_ContaOsMinutosAtravesDaMeiaNoite()
    {
        // 23:50 to 00:10 the next day is 20 minutes, because both values carry their dates.
        Assert.Equal(20, new Tempo().CalcularMinutosDecorridos(new DateTime(2024, 5, 1, 23, 50, 0), new DateTime(2024, 5, 2, 0, 10, 0)));
    }

    [Theory]
    [InlineData("CPF", "529.982.247-25", true)]
    [InlineData("cpf", "52998224725", true)]
    [InlineData("CPF", "529.982.247-26", false)]
    [InlineData("CPF", "111.111.111-11", false)]
    [InlineData("CPF", "5299822472", false)]
    [InlineData("CNPJ", "11.222.333/0001-81", true)]
    [InlineData("CGC", "11222333000181", true)]
    [InlineData("CNPJ", "11.222.333/0001-82", false)]
    [InlineData("RG", "52998224725", false)]
    [InlineData("CPF", "", false)]
    public void ValidarCpfCnpj_ConfereOsDigitosVerificadores(string tipo, string documento, bool esperado)
    {
        // Type matching ignores case, CGC counts as CNPJ, and RG is refused. For 529982247 the
        // weights 10..2 sum to 295, mod 11 is 9, giving 2; then weights 11..2 over 5299822472 sum
        // to 347, mod 11 is 6, giving 5. 111.111.111-11 passes that arithmetic yet is refused.
        Assert.Equal(esperado, CpfCnpj.ValidarCpfCnpj(tipo, documento));
    }

    [Fact]
    public void Encrypt_DepoisDecrypt_DevolveOTextoOriginal()
    {
        const string dados = "{\"usuario\":\"ADMIN\",\"unidade\":\"São Paulo\"}";

        string cifrado = UtilFormatarDados.Encrypt(dados);

        Assert.NotEqual(dados, cifrado);
        // The cipher text differs from the input and decrypts back exactly, accents included.
        Assert.Equal(dados, UtilFormatarDados.Decrypt(cifrado));
    }

    [Fact]
    public void Decrypt_DevolveSemMudancaOQueNaoEBase64()
    {
        // Text that is not base64 comes back unchanged instead of throwing.
        Assert.Equal("texto puro!", UtilFormatarDados.Decrypt("texto puro!"));
    }

    [Theory]
    [InlineData("")]
    [InlineData("YWJj")] // "abc" em base64: sem prefixo, dados e sufixo
    public void Decrypt_RecusaValorVazioOuSemAsTresPartes(string valor)
    {
        Assert.ThrowsAny<Exception>(() => UtilFormatarDados.Decrypt(valor));
    }

    // Each character c at position i (from 1) becomes 138 - c - ((i + login[i % len]) % 10)
    // when both values fall in 41..93; otherwise it is kept.
    [Theory]
    [InlineData("ADMIN", "SECRET", ".<A6E2")]
    [InlineData("MARIA", "SENHA123", "1A69GXOV")]
    [InlineData("ADMIN", "A B", "@ B")]
    public void FCripSenha_CifraCadaCaractereComOLogin(string login, string senha, string esperado)
    {
        // Trace of "A B" under ADMIN: A65 at i=1 with D68 gives 138-65-9=64 '@'. The space (32)
        // falls outside the range and stays. B66 at i=3 with I73 gives 138-66-6=66, so B maps to
        // itself.
        Assert.Equal(esperado, MD5Crypt.FCripSenha(login, senha));
    }

    [Theory]
    [InlineData(0, "zero")]
    [InlineData(16, "dezesseis")]
    [InlineData(21, "vinte e um")]
    [InlineData(100, "cem")]
    [InlineData(101, "cento e um")]
    [InlineData(999, "novecentos e noventa e nove")]
    [InlineData(1000, "mil")]
    [InlineData(1005, "mil e cinco")]
    [InlineData(1100, "mil e cem")]
    [InlineData(2345, "dois mil trezentos e quarenta e cinco")]
    [InlineData(1000000, "um milhão")]
    [InlineData(2000005, "dois milhões e cinco")]
    [InlineData(-3, "menos três")]
    public void NumeroPorExtenso_EscreveONumeroEmPalavras(int numero, string esperado)
    {
        // "e" follows mil only before the last group (1005, 1100), not in 2345, and millions take
        // the plural form.
        Assert.Equal(esperado, Texto.NumeroPorExtenso(numero));
    }

    [Theory]
    [InlineData("4F6CE1", "Olá")]
    [InlineData("4F006C00E1000000", "Olá")]
    [InlineData("", "")]
    public void ConvertHexadecimalString_LeOsBytesComoTexto(string hexadecimal, string esperado)
    {
        // Zero bytes between and after the letters leave the text unchanged, so they do not appear
        // in the output.
        Assert.Equal(esperado, Texto.ConvertHexadecimalString(hexadecimal));
    }

    [Fact]
    public void ReplaceCaracterEspecial_TrocaPontuacaoTipograficaERemoveLarguraZero()
    {
        // Typographic quotes, the dash, the ellipsis and the no-break space become ASCII, and the
        // zero-width space vanishes without leaving a space.
        Assert.Equal("\"Dose\" - 5 mg... d'agua", Texto.ReplaceCaracterEspecial("\u201CDose\u201D\u00A0\u2013 5\u200B mg\u2026 d\u2019agua"));
    }

    [Theory]
    [InlineData("Observação à tarde", "Observacao a tarde")]
    [InlineData(null, null)]
    public void NormalizeString_RemoveOsAcentos(string texto, string esperado)
    {
        Assert.Equal(esperado, Texto.NormalizeString(texto));
    }
}
