/*
 * Startup form whose load handler runs the whole update through Atualizacao.Inicia, then closes,
 * ending the application.
 */
namespace atualizacao
{
    public partial class frm_principal : Form
    {

        public frm_principal()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
       
            Atualizacao atualizar = new Atualizacao();
            atualizar.Inicia();

            this.Close();

        }
    }
}
