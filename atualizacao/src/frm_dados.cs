/*
 * Dialog that collects the API address, the site path segment and the HTTPS choice, and stores
 * them in config.ini in the working directory as key=value lines, the format Atualizacao.Inicia
 * parses. Loading creates a skeleton file when none exists. Saving validates the input, merges it
 * into the file and closes the form.
 */
namespace atualizacao
{
    public partial class frm_dados : Form
    {
        public frm_dados()
        {
            InitializeComponent();
        }

        private void frm_dados_Load(object sender, EventArgs e)
        {
       

            string path_config = Path.Combine(Directory.GetCurrentDirectory(), "config.ini");

            if (!File.Exists(path_config))
            {
                // The three keys are written with empty values so the file has the expected layout
                // before anything is saved.
                File.WriteAllLines(path_config, new[]
                {
                    "EnderecoApi=",
                    "SiteNome=",
                    "ConfigHttps="
                });
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {

            // A field with no characters shows a message and returns, keeping the dialog open for
            // correction.
            if (txt_endereco.Text.Length == 0)
            {
                MessageBox.Show("Necessário informar o endereço da api.");

                return;
            }
            if (txt_site.Text.Length == 0)
            {
                MessageBox.Show("Necessário informar o complemento do site.");

                return;
            }

            // Caminho do arquivo
            string path_config = Path.Combine(Directory.GetCurrentDirectory(), "config.ini");

            // Dicionário que será salvo
            var novoConteudo = new Dictionary<string, string>
            {
                { "EnderecoApi", txt_endereco.Text },
                { "SiteNome", txt_site.Text },
                {"ConfigHttps",ck_https.Checked.ToString() }
            };

            // Lê o conteúdo atual do arquivo, se existir
            var dadosExistentes = new Dictionary<string, string>();

            if (File.Exists(path_config))
            {
                // Existing entries are parsed the same way Inicia parses them, so keys other than
                // the three edited here survive the rewrite.
                foreach (var linha in File.ReadAllLines(path_config))
                {
                    if (!string.IsNullOrWhiteSpace(linha) && linha.Contains("="))
                    {
                        var chaveValor = linha.Split(new[] { '=' }, 2);
                        dadosExistentes[chaveValor[0].Trim()] = chaveValor[1].Trim();
                    }
                }
            }

            // Atualiza ou adiciona as chaves do novo dicionário
            foreach (var par in novoConteudo)
            {
                // Form values overwrite same-named keys; the checkbox is stored as True or False,
                // which Inicia compares against FALSE.
                dadosExistentes[par.Key] = par.Value;
            }

            // Converte para lista de linhas
            var linhasParaSalvar = new List<string>();
            foreach (var par in dadosExistentes)
            {
                linhasParaSalvar.Add($"{par.Key}={par.Value}");
            }

            // Salva no arquivo
            File.WriteAllLines(path_config, linhasParaSalvar);

            this.Close();
        }
    }
}
