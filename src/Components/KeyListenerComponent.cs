using System;
using UnityEngine;

namespace Assets.Scripts.Components
{
/// <summary>
/// Composant récupérant les touches tapés au clavier peu importe où est positionné le focus dans l'application
/// </summary>
public class KeyListenerComponent : MonoBehaviour
{
	/// <summary>
	/// A sequence begins idle with the timer at zero.
	/// </summary>
	private void Start()
	{
		_started = false;
		_timer = 0f;
	}

    private void Update()
    {
        // Si le timer est démarré
        if (_started)
        {
            _timer += Time.deltaTime;
        }

        // Keys that produce no printable text, such as arrows or modifiers, are ignored so they
        // never start or extend a sequence.
        if (Input.anyKeyDown && !string.IsNullOrWhiteSpace(Input.inputString)) {
			InputTriggered();
		}

        // Once no authorized key has come for more than _overtime seconds, the sequence ends; the
        // timer only advances while started, so this fires once per sequence.
        if (_timer > _overtime)
        {
            // Code à exécuter quand la séquence est terminée
            if (OnSequenceTerminated != null)
            {
                OnSequenceTerminated();
            }

            // On remet le status à zéro
            _started = false;
            _timer = 0f;
        }
    }

    /// <summary>
    /// Evenement lors d'un appui sur une touche clavier validée et autorisée à l'appui
    /// </summary>
    /// <param name="input">Saisie appuyée</param>
    private void InputTriggered(string input = null)
    {
        if (string.IsNullOrWhiteSpace(input))
        {
            input = Input.inputString;
        }

		// Si la méthode n'est pas liée, on sort directement
		if (OnVerifyAuthorizedInput != null)
        {
            // Appel de la méthode déléguée OnVerifyAuthorizedInput passée en référence lors de l'instanciation
            // Vérifier si la vérification est ok avant de démarrer
            if (OnVerifyAuthorizedInput(input))
            {
                    // The first authorized key raises OnSequenceStarted; later keys raise
                    // OnSequenceUpdated only while still within _overtime.
                    if (!_started)
                    {
                        // On démarre comme la séquence n'est pas démarrée
                        if (OnSequenceStarted != null)
                        {
                            OnSequenceStarted(input);
                        }

                        _started = true;
                    }
                    else // Sinon, la séquence était déjà démarrée
                    {
                        // S'il n'a pas trop trainé (valeur par défaut à 2s)
                        if (_timer < _overtime)
                        {
                            // On "update" la machine des séquences
                            if (OnSequenceUpdated != null)
                            {
                                OnSequenceUpdated(input);
                            }
                        }
                    }

                    // Each accepted key restarts the inactivity window.
                    _timer = 0f;
            }
        }
    }

    /// <summary>
    /// Ratio of idle time to the limit, e.g. 1s of 2s gives 0.5; it can exceed 1 for a frame before
    /// Update ends the sequence.
    /// </summary>
    public float GetNormalizedTimer()
    {
        return _timer / _overtime;
    }

    public void ResetTimer()
    {
        _timer = 0f;
        _started = false;
    }

    /// <summary>
    /// Force la fermeture de la popup
    /// </summary>
    public void ForceCompleted()
    {
        if (OnSequenceTerminated != null)
        {
            OnSequenceTerminated();
        }
        _timer = 0f;
        _started = false;
    }

    /// <summary>
    /// Valeur de depassement en secondes
    /// </summary>
    [SerializeField]
    private float _overtime = 2;

    /// <summary>
    /// Gère la validitée du démarrage
    /// True si démarré
    /// </summary>
    private bool _started;

    /// <summary>
    /// Timer pour outer depassement
    /// </summary>
    private float _timer;

	public event Action<string> OnSequenceStarted;

	public event Action<string> OnSequenceUpdated;

	public event Action OnSequenceTerminated;

	public event Func<string, bool> OnVerifyAuthorizedInput;

}
}
